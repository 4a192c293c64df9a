using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
 
public class PinkertonLogging : GameViewBehaviour, ILogging
{
	public class MessageSaveData {
		public MessageSaveData() {
		}
		
		[XmlArrayItem(ElementName="messages")] [XmlArray]
		public List<string> messages { get; set; }
	}
	
	const string PINKERTON_LOG_CONTENT_PATH = "pinkerton_log_content";
	const string PINKERTONSEQ = "PINKERTON_SEQ";

	const string pinkertonAppId = "YOUR_APP_ID";
	const string pinkertonAddress = "http://events-collector.example";
	const string pinkertonPath = "/1/log_event";
	const string pinkertonPort = "8085";
	public static string collectorUrl = Environment.GetEnvironmentVariable("PINKERTON_URL") ?? pinkertonAddress + ":" + pinkertonPort;
	
	const float waitOnFail = 5.0f;
	
	int seq = 0;
 	private Queue<string> pinkertonMessageQueue;
 	private XmlSerializer serializer = new XmlSerializer(typeof(MessageSaveData));
 	private bool sending = false;
 	private float waitFor;
 	
	protected override void Awake()
	{
		seq = PlayerPrefs.GetInt(PINKERTONSEQ);
		
		base.Awake();
		
		if (pinkertonMessageQueue == null) {
			LoadQueue();
		}
 	}
 
 	private void Update() {
 		if (!sending && pinkertonMessageQueue.Count > 0 && Time.time > waitFor) {
 			SendPinkertonMessage(pinkertonMessageQueue.Peek());
 		}
 	}
 	
	public void Log(string message)
	{
		Log(message,  new Dictionary<string, object>());
	}
	 
	public void Log(string message, IDictionary<string, object> content)
	{
		content.Add("_tf_msg", message);
		var devicePrefix = "unk_";
#if (UNITY_ANDROID && !UNITY_EDITOR) || (UNITY_ANDROID && UNITY_EDITOR)
		devicePrefix = "gp_";
#elif (UNITY_IPHONE && !UNITY_EDITOR) || (UNITY_IPHONE && UNITY_EDITOR)
		devicePrefix = "ap_";
#endif
		content.Add("_tf_device", devicePrefix + LoggingHelper.GetDeviceId());
		content.Add("_tf_ver", LoggingHelper.GetVersion());
		content.Add("_tf_ts", (int)LoggingHelper.GetTimestamp());
		content.Add("_tf_uid", LoggingHelper.GetUserId());
		content.Add("_tf_session", LoggingHelper.GetSessionId());
		content.Add("_tf_type", "_tf_app_event");
		
		LogPinkertonEvent (content);
	}
	
	public void LogView(string viewName) {
		this.Log("view_loaded", new Dictionary<string, object>() { {"tf_scene", viewName } });
	}

 
	private void LogPinkertonEvent(IDictionary<string, object> content) {
		seq++;
		PlayerPrefs.SetInt(PINKERTONSEQ, seq);
		content.Add("_tf_nr", seq);
 
		JSONObject j = new JSONObject(JSONObject.Type.BAKED);
        JSONObject m = new JSONObject();
       	j.Add(m);
        m.AddField("_tf_app", pinkertonAppId);
        foreach (var p in content) 
        {
        	m.AddField(p.Key, p.Value.ToString());
        }
        
        if (pinkertonMessageQueue == null) {
	        LoadQueue();
        }
 
        pinkertonMessageQueue.Enqueue(j.ToString());
        SaveQueue();
    }
    
    private void SendPinkertonMessage(string content) {
    	sending = true;
    	var headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
        byte[] contentBytes = System.Text.Encoding.UTF8.GetBytes (content.ToCharArray());
        headers.Add("Content-Length", contentBytes.Length.ToString());
        string url = collectorUrl + pinkertonPath;
        var www = new WWW(url, contentBytes, headers); 
    	
		StartCoroutine(WaitForFinish(www));
	}
	
	private System.Collections.IEnumerator WaitForFinish(WWW www) 
	{
	    yield return www;
	    
	    sending = false;
        if (www.error == null) {
	        pinkertonMessageQueue.Dequeue();
	        SaveQueue();
	    } else {
	    	Debug.LogWarning ("Pinkerton logging failed: " + www.error+": "+www.text);
	    	waitFor = Time.time + waitOnFail;
	    }
 	}
 		
 	void SaveQueue() {
		using (MemoryStream fileInMemory = new MemoryStream())
		{
        	MessageSaveData m = new MessageSaveData();
    	    m.messages = new List<string>(pinkertonMessageQueue);
        	serializer.Serialize(fileInMemory, m);
	        fileInMemory.Flush();
			fileInMemory.Position = 0;
        
		    using (StreamReader fileInMemoryReader = new StreamReader(fileInMemory))
    		{
    	    	var content = fileInMemoryReader.ReadToEnd();
	          	PlayerPrefs.SetString(PINKERTON_LOG_CONTENT_PATH, content);
		    }
		}
    }
    
    void LoadQueue() {
     	var content = PlayerPrefs.GetString(PINKERTON_LOG_CONTENT_PATH, string.Empty);
		if (content.Length > 0) 
		{
		    using (MemoryStream fileInMemory = new MemoryStream())
    		{
		        using (StreamWriter fileInMemoryWriter = new StreamWriter(fileInMemory))
    		    {
                    fileInMemoryWriter.Write(content);
                    fileInMemoryWriter.Flush();
            		fileInMemory.Position = 0;
        		
        		    var m = serializer.Deserialize(fileInMemory) as MessageSaveData;
        		    pinkertonMessageQueue = new Queue<string>(m.messages);
		        }
            }
        } else {
            pinkertonMessageQueue = new Queue<string>();
        }
	}
}
