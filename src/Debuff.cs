/*
 * Tracks one timed effect of a single type: Update adds each frame's delta to a private elapsed
 * total and, once it reaches duration, marks the effect expired for good, after which IsDebuffOn
 * returns false even for its own type.
 */
using System;
using Mad;
using UnityEngine;

class Debuff
{
    protected string id;
    protected float duration;
    protected string debuffType;
    protected bool isExpired;

    private float elapsedTime;

    public Debuff(string id, float duration, string debuffType)
    {
        this.id = id;
        this.duration = duration;
        this.debuffType = debuffType;
    }

    public bool IsExpired
    {
        get { return isExpired; }
    }

    public bool IsDebuffOn(string debuffType)
    {
        return this.debuffType.Equals (debuffType) && !isExpired;
    }

    public void Update(float deltaTime)
    {
        elapsedTime += deltaTime;

        // Uses >= so a duration of 0 expires on the first Update.
        if (elapsedTime >= duration) {
            isExpired = true;
        }
    }
}
