/*
 * Loads a GameObject from an asset bundle on behalf of this object. Start defaults the bundle name
 * and, when InstanceAtStart is set, calls Asset, which asks AssetBundleManager for the bundle with
 * LoadAsync as its callback. LoadAsync begins loading the named asset, and the OnLoadFinished
 * coroutine waits for it, optionally instantiates it as a child, and then runs the waiting work.
 * Callers pass work to AsyncMethod, which runs it at once if loading has finished and otherwise
 * holds it until then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProxyObject : MonoBehaviour {
	public  string AssetPath = "http://192.168.1.123/assetbundles/";
	public	string AssetBundleName = string.Empty;
	public  string AssetName = string.Empty;
	public  bool	InstanceAtStart = true;
    public  Object[] AssetBundleList;
	private GameObject _m_InstanceObj;
	
	public delegate void AsyncMethodDel(GameObject obj);
	private event AsyncMethodDel m_AsyncMethod;
	
	private AssetBundleRequest m_AssetBundleRequest;
	
	private void _RunAsyncMethod()
	{
		if( m_AsyncMethod != null )
		{
			m_AsyncMethod(this.gameObject);
		}
		// Clearing the delegate makes each registered callback run only once.
		m_AsyncMethod = null;
	}
	
	private class message
	{
		private string _methodName = null;
        private object _value = null;
		public message(string methodName, object Value)
		{
			_methodName = methodName;
			_value = Value;
		}
		
		public string MethodName
		{
			get { return _methodName; }
		}
		
		public object Value
		{
			get { return _value; }
		}
	}
	
	Queue<message> _m_messageQueue = new Queue<message>();
	
	private void _RunAsyncMethodInQueue()
	{
		while( _m_messageQueue.Count > 0 )
		{
			message msg = _m_messageQueue.Dequeue();
			this.gameObject.SendMessage(msg.MethodName, msg.Value);
		}
	}
	
	private string GetURL()
	{
		// With no server prefix AssetPath must hold the whole base URL; otherwise ServerPath "a/"
		// + AssetPath "b/" + bundle name "c" gives "a/b/c".
		if(AssetBundleManager.ServerPath == string.Empty)
		{
			return AssetPath + AssetBundleName;
		}
		return (AssetBundleManager.ServerPath  + AssetPath + AssetBundleName);
	}
	
	public void AsyncMethod(AsyncMethodDel del)
	{
		m_AsyncMethod += del;
		
		if( (m_AssetBundleRequest != null) && (m_AssetBundleRequest.isDone) )
		{
			_RunAsyncMethod();
		}
	}
	
	public void AsyncMethod(string methodName, object Value)
	{
		if( (m_AssetBundleRequest != null) && (m_AssetBundleRequest.isDone) )
		{
			gameObject.SendMessage(methodName, Value);
			return ;
		}

        _m_messageQueue.Enqueue(new message(methodName, Value));
	}
	
	public GameObject Asset()
	{
		// The request stays null until LoadAsync runs, so every call before then asks the manager
		// for the bundle again.
		if (this.m_AssetBundleRequest == null)
		{
			AssetBundleManager.Instance.GetAssetBundle(this.AssetBundleName, this.GetURL()).AsyncMethod(this.LoadAsync);
			return null;
		}
		
		if (!this.m_AssetBundleRequest.isDone)
		{
			return null;
		}
		// This stays null when InstanceAtStart is false, because nothing is instantiated.
		return this._m_InstanceObj;
	}
	
	private void LoadAsync(WWW wwwobj)
	{
		if (this.AssetName == string.Empty)
		{
			// Start has already defaulted the bundle name to the GameObject name.
			this.AssetName = this.AssetBundleName;
		}
		
		this.m_AssetBundleRequest = wwwobj.assetBundle.LoadAsync(this.AssetName, typeof(GameObject));
		StartCoroutine(this.OnLoadFinished());
	}
	
	private IEnumerator OnLoadFinished()
	{
		while (!this.m_AssetBundleRequest.isDone)
		{
			yield return null;
		}
		if (this.InstanceAtStart)
		{
			this._m_InstanceObj = (GameObject) Instantiate(this.m_AssetBundleRequest.asset);
			this._m_InstanceObj.transform.parent = this.gameObject.transform;
		}
		
		// Delegates run before the queued messages.
		this._RunAsyncMethod();
		this._RunAsyncMethodInQueue();
	}
	
	// Use this for initialization
	void Start ()
	{
		if (this.AssetBundleName == string.Empty)
		{
			this.AssetBundleName = this.gameObject.name;
		}
		
		if (this.InstanceAtStart)
		{
			this.Asset();
		}
	}
	
	
	
    // Update is called once per frame
	void Update ()
	{
	}
}
