/*
 * Connects a web build to the hosting page's Kongregate API, stores the user info sent back, and
 * submits stats once connected.
 */
using System;
using UnityEngine;

public class KongregateHelper : MonoBehaviour
{
    public bool isKongregateReady;
    
    public int userId;
    public string username = string.Empty;
    public string gameAuthToken = string.Empty;
    
    private void Start()
    {
        // The page calls back on the object with this object's name, so the name must be unique;
        // DontDestroyOnLoad keeps the object across scenes.
        Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('" + gameObject.name + "', 'OnKongregateAPILoaded'); };");
        DontDestroyOnLoad(gameObject);
    }

    private void OnKongregateAPILoaded(string userInfoString)
    {
        // Ready is set before parsing, so a string with fewer than three fields or a non-numeric
        // id throws after the flag is already true.
        isKongregateReady = true;

        // user info comes in as pipe "|" delimited string, let's split it into an array
        string[] userInfoParams = userInfoString.Split( new [] { "|" }, StringSplitOptions.None );

        userId = Convert.ToInt32( userInfoParams[ 0 ] );
        username = userInfoParams[ 1 ];
        gameAuthToken = userInfoParams[ 2 ];

        Debug.Log("userId: "+userId+", username: "+username);
    }
    
    public void UpdateStat(string statName, int val){
        // Stats sent before the API is ready are dropped.
        if(isKongregateReady){
            Application.ExternalCall("kongregate.stats.submit", statName, val);
        }
    }
    
    public override string ToString(){
        return "userId: "+userId+", username: "+username+", token: "+gameAuthToken;
    }

}
