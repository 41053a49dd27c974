using UnityEngine;

/// <summary>
/// One instance of T, created on first use on a GameObject of its own that is kept across scenes;
/// Init runs once, right after creation.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>{
	static T instance;

	public static T Instance{
		get{
			if(instance==null){
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				instance = go.AddComponent<T>();
				instance.Init();
			}
			return instance;
		}
	}

	protected virtual void Init(){
	}
}
