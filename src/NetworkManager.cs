/*
 * Connects the game client to its server over JSON messages, and fills the same shared game state
 * with local data when networking is disabled. Login runs as a chain of callbacks: InitNetworking
 * checks for an account, then register (only if no uid is stored), login, castle load, battle log
 * load, and finally the OnLoginDone broadcast. Each request goes through the MessageQueue
 * singleton. Each reply is unwrapped from its "content" field by ValidateJsonToDto. The session id
 * from login and the castle id from the castle load are stamped onto later requests, so the save,
 * attack, tutorial and PVE calls only make sense after that chain has finished.
 */
using UnityEngine;
using System.Collections;
using gameConfig;
using networkConfig;
using dtos.toServer;
using dtos.toClient;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Collections.Generic;

using FullSerializer;
using System;

using System.Linq;

using System.Text;

public class NetworkManager : GameViewBehaviour, IGameRegisterHandler
{
	/// <summary>
	/// Zero means not logged in yet. Update sends no pings until HandleLoginResponse sets this, and
	/// DtoToJson copies it into every BaseToServerDTO.
	/// </summary>
	private long sessionId = 0;
	
	private static NetworkManager singleton = null;

	public static bool blockNetwork = false;

	/// <summary>
	/// One serializer instance is shared by both outgoing serialization and incoming
	/// deserialization.
	/// </summary>
	private static fsSerializer _serializer = new fsSerializer();
	
	/// <summary>
	/// Finds the scene instance lazily and caches it. Unity's bool conversion treats a destroyed
	/// object as false, so a stale cache triggers a new search. If no instance exists, it logs an
	/// error and returns null.
	/// </summary>
	public static NetworkManager GetSingleton()
	{
		if (!singleton)
		{
			singleton = ((NetworkManager)GameObject.FindObjectOfType(typeof(NetworkManager)));
		}
		if (!singleton)
		{
			Debug.LogError("Network manager not initialized");
		}
		return singleton;
	}
	
	private void Awake()
	{
		Debug.Log(Application.loadedLevelName);
		
		base.Awake ();
		// Keeps the manager alive across scene loads, so the session id and pending request
		// callbacks outlive the scene that started login.
		GameObject.DontDestroyOnLoad(this.gameObject);
	}
	
	/// <summary>
	/// With networking off, the server chain is skipped. The main view is requested only when the
	/// current view is None or Start, so a view that was already chosen is left alone.
	/// </summary>
	public void InitNetworking()
	{
		if (GameEditorSettings.NETWORKING_ENABLED) {
			CheckForAccount ();
		} else {
			if (GameEditorSettings.generateFakeBattleLogs) {
				GenerateFakeBattleLogs ();
			}

			TutorialManager.GetSingleton ().Init ();

			if (currentGameView == GameViewController.GameView.None || currentGameView == GameViewController.GameView.Start) {
				RequestGameView (GameViewController.GameView.Main, GameViewController.GameViewChangeSource.System);
			}
		}
	}

	/// <summary>
	/// Appends five entries for i = 4 down to 0, one hour apart, so i = 4 is stamped now minus
	/// 14400 seconds. Only the i = 0 entry is new, which makes newBattleLog true. Outcome is a
	/// 50/50 roll, and gold and mana are each rounded from 0 to 10000.
	/// </summary>
	private void GenerateFakeBattleLogs()
	{
		bool isNewLogExist = false;

		for( int i = 4; i >= 0; --i)
		{
			StaticGameUtility.BattleLogLine bl = new StaticGameUtility.BattleLogLine();
			bl.attackerName = "Fake Attacker " + i;
			bl.attackerUid = i;
			bl.timestamp = Helper.GetTimestamp() - 3600*i;
			bl.isNew = i == 0;
			if(bl.isNew) isNewLogExist = true;
			bl.outcome = UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f ? GameConfigs.Outcome.VICTORY : GameConfigs.Outcome.FORCES_DEPLETED;
			bl.stolenGold = Mathf.RoundToInt(UnityEngine.Random.Range(0.0f, 10000.0f));
			bl.stolenMana = Mathf.RoundToInt(UnityEngine.Random.Range(0.0f, 10000.0f));

			StaticGameUtility.battleLog.Add(bl);
		}

		StaticGameUtility.newBattleLog = isNewLogExist;
	}

	/// <summary>
	/// Static and starting at 0, so the first ping fires on the first Update after login in which
	/// realtimeSinceStartup has reached clientPingRate.
	/// </summary>
	private static float lastUpdate = 0;

	private void Update()
	{
		if (GameEditorSettings.NETWORKING_ENABLED)
		{
			if (sessionId == 0)
			{
				return;
			}
			float currentTime = Time.realtimeSinceStartup;
			// With a rate of 30 seconds and a last ping at 100, the next ping goes out on the
			// first frame at 130 or later. Real time is used, so pausing or scaling game time does
			// not delay pings.
			if (currentTime >= lastUpdate + NetworkConfig.clientPingRate)
			{
				lastUpdate = currentTime;
				PingServer();
			}
		}
	}

	private void PingServer()
	{
		// The empty DTO still carries uid, session id and client version, because DtoToJson fills
		// them in. No callback is given, so the reply is ignored.
		BaseToServerDTO msg = new BaseToServerDTO ();
		Post (ServiceURIs.pingPath, DtoToJson (msg));
	}

	private void CheckForAccount()
	{
		// A uid of 0 means no account is stored. In that case the server is probed first, and
		// registration happens only if it reports itself available.
		if (ClientConfig.uid != 0) 
		{
			Login ();
		} else 
		{
			// Passes true for callbackOnFail so HandleNetworkTestResponse also runs when the
			// request fails, and can report that the server is unavailable.
			Get(ServiceURIs.testConnectionPath, HandleNetworkTestResponse, true, false);
		}
	}
	
	private void HandleNetworkTestResponse(WWW www)
	{
		// A transport error, an unparseable reply and a reply with available set to false all lead
		// to the same OnServerNotAvailable broadcast.
		if (www.error == null) 
		{
			TestConnectionResultDTO response = ValidateJsonToDto<TestConnectionResultDTO>(www, true);

			if (response != null && response.available)
			{
					OnRegister();
			}
			else
			{
				BroadcastToAllGameObjectsWithInterface<IGameLoginHandler>((x, y) => x.OnServerNotAvailable());
			}
		}
		else 
		{
			BroadcastToAllGameObjectsWithInterface<IGameLoginHandler>((x, y) => x.OnServerNotAvailable());
		}
	}

	private void Login()
	{
		LoginDTO dto = new LoginDTO();
		dto.uid = ClientConfig.uid;
		
		Post(ServiceURIs.loginPath, DtoToJson(dto), HandleLoginResponse);
	}
	
	/// <summary>
	/// If the reply cannot be parsed, nothing is broadcast and the login chain stops here.
	/// </summary>
	private void HandleLoginResponse(WWW www)
	{
		LoginResultDTO response = ValidateJsonToDto<LoginResultDTO>(www, true);
		
		if (response != null)
		{
			sessionId = response.sessionId;
			StaticGameUtility.username = response.username;
			// The server sends milliseconds. This value is stored in seconds because
			// HandleListAttacksResponse compares it with attack timestamps to mark them new.
			StaticGameUtility.lastLogin = Helper.LongMillisecondsToDoubleSeconds(response.lastLogin);
			LoadCastle();
		}
	}
	
	private void OnRegister()
	{
		RegisterDTO dto = new RegisterDTO();
		
		Post(ServiceURIs.registerPath, DtoToJson(dto), HandleRegisterResponse);
	}
	
	/// <summary>
	/// On success the uid is stored before Login is called, because Login reads ClientConfig.uid
	/// into its DTO.
	/// </summary>
	private void HandleRegisterResponse(WWW www)
	{
		RegisterResultDTO response = ValidateJsonToDto<RegisterResultDTO>(www, true);
		
		if (response != null)
		{
			if (response.failed)
			{
				BroadcastToAllGameObjectsWithInterface<IGameLoginHandler>((x, y) => x.OnRegisterFailed(string.Empty));
			}
			else
			{
				ClientConfig.uid = response.uid;
				
				Login();
			}
		}
	}
	
	/// <summary>
	/// Offline, the tutorial objective is completed unconditionally. Online,
	/// HandleSelectUsernameResponse completes it only while the tutorial state is SelectUsername.
	/// </summary>
	public void OnUsernameSelected(string username)
	{
		if (!GameEditorSettings.NETWORKING_ENABLED)
		{
			StaticGameUtility.username = username;
			RequestGameView(GameViewController.GameView.Main, GameViewController.GameViewChangeSource.System);

			BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler> ((x, y) => x.OnTutorialObjectiveCompleted ());
		}
		else
		{
			SelectUsernameDTO dto = new SelectUsernameDTO();
			dto.username = username;

			Post(ServiceURIs.selectUsernamePath, DtoToJson(dto), HandleSelectUsernameResponse);
		}
	}
	
	private void HandleSelectUsernameResponse(WWW www)
	{
		SelectUsernameResultDTO response = ValidateJsonToDto<SelectUsernameResultDTO>(www, true);
		
		if (response != null)
		{
			if (response.failed)
			{
				RequestGameView(GameViewController.GameView.ServerSyncError, GameViewController.GameViewChangeSource.System);
			}
			else
			{
				StaticGameUtility.username = response.username;
				RequestGameView(GameViewController.GameView.Main, GameViewController.GameViewChangeSource.System);
				if (TutorialManager.tutorialState == TutorialManager.TutorialState.SelectUsername)
				{
					BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => x.OnTutorialObjectiveCompleted());
				}
			}
		}
	}

	// Load/Save castle
	private void LoadCastle()
	{
		CastleLoadDTO dto = new CastleLoadDTO ();
		Post (ServiceURIs.castleLoadPath, DtoToJson (dto), HandleLoadResponse);
	}

	/// <summary>
	/// Steps run in order. The castle id is stored first because every later save and tutorial
	/// request sends it. The tutorial and PVE data are set before dataLoaded and
	/// TutorialManager.Init. The battle log is requested last, so OnLoginDone comes only after the
	/// castle is in place.
	/// </summary>
	private void HandleLoadResponse(WWW www)
	{
		dtos.toClient.CastleLoadResultDTO response = ValidateJsonToDto<dtos.toClient.CastleLoadResultDTO>(www, true);

		if (response != null) 
		{
			ClientConfig.cid = response.castleId;

			// Castle and economy data arrive as Base64 text. It is decoded to UTF-8 XML and then
			// parsed, mirroring EncodeString in the save methods.
			SaveGameStateManager.ConstructionData constructionData = SaveGameStateManager.ParseXMLData<SaveGameStateManager.ConstructionData>(DecodeString(response.data));

			StaticGameUtility.castleData = constructionData;

			SaveGameStateManager.EconomyData economyData = SaveGameStateManager.ParseXMLData<SaveGameStateManager.EconomyData>(DecodeString(response.economyData));

			StaticGameUtility.economyData = economyData;

			StaticGameUtility.SetResource(ResourceManager.ResourceType.GOLD, response.gold);
			StaticGameUtility.SetResource(ResourceManager.ResourceType.MANA, response.mana);
			StaticGameUtility.SetResource(ResourceManager.ResourceType.CRYSTAL, response.crystal);

			StaticGameUtility.castleLevel = response.level;

			// The server stores the state by enum name, as written by ToString in the save
			// methods. Enum.Parse throws on a name the enum lacks.
			TutorialManager.tutorialState = (TutorialManager.TutorialState) Enum.Parse(typeof(TutorialManager.TutorialState), response.tutorialProgress);
			
			// The completed level list is replaced only when the server sends a non-empty array.
			// Otherwise the existing list stays as it is.
			if(response.completedPVELevels != null && response.completedPVELevels.Length > 0)
			{
				StaticGameUtility.completedPVELevels = response.completedPVELevels.Select(x => new StaticGameUtility.CompletedPVELevel() {
					levelId = x.levelId, 
					lootedGold = x.lootedGold, 
					lootedMana = x.lootedMana, 
					stars = x.stars}).ToList();
			}

			BroadcastToAllGameObjectsWithInterface<IPVELevelCompleted>((x, y) => x.PVELevelCompleted());

			StaticGameUtility.dataLoaded = true;

			TutorialManager.GetSingleton ().Init ();

			LoadBattleLog ();
		}
	}

	private void LoadBattleLog()
	{
		ListAttacksDTO msg = new ListAttacksDTO ();
		Post (ServiceURIs.listAttacksPath, DtoToJson (msg), HandleListAttacksResponse);
	}

	private void HandleListAttacksResponse(WWW www)
	{
		ListAttacksResultDTO response = ValidateJsonToDto<ListAttacksResultDTO>(www, true);
		
		if (response != null) 
		{
			bool isNewLogExist = false;
			foreach (ListAttacksResultDTO.AttackLog atkLog in response.attacks) 
			{
				StaticGameUtility.BattleLogLine bl = new StaticGameUtility.BattleLogLine();
				bl.attackerName = atkLog.attackerName;
				bl.attackerUid = atkLog.attackerUid;
				bl.timestamp = Helper.LongMillisecondsToDoubleSeconds(atkLog.timestamp);
				// An attack is flagged new only if it happened strictly after the previous login
				// time taken from the login reply.
				bl.isNew = bl.timestamp > StaticGameUtility.lastLogin;
				if(bl.isNew) isNewLogExist = true;
				bl.outcome = atkLog.outcome;
				bl.stolenGold = atkLog.stolenGold;
				bl.stolenMana = atkLog.stolenMana;

				StaticGameUtility.battleLog.Add(bl);
			}
			StaticGameUtility.newBattleLog = isNewLogExist;

			// This broadcast completes login for listeners, and it fires only when the attack list
			// parsed.
			BroadcastToAllGameObjectsWithInterface<IGameLoginHandler>((x, y) => x.OnLoginDone());
		}
	}
	
	/// <summary>
	/// Saves are silently dropped when networking is disabled.
	/// </summary>
	public void DoSaveCastle(string castleData) {
		if(GameEditorSettings.NETWORKING_ENABLED)
		{
			SaveCastle(castleData);
		}
	}

	private void SaveCastle(string castleData) {
		dtos.toServer.CastleSaveDTO dto = new dtos.toServer.CastleSaveDTO();
		dto.castleId = ClientConfig.cid;
		// Castle XML is Base64-encoded so it travels as a plain JSON string. The level and
		// tutorial state are sent alongside it.
		dto.data = EncodeString(castleData);
		dto.level = StaticGameUtility.castleLevel;
		dto.tutorialProgress = TutorialManager.tutorialState.ToString();

		Post(ServiceURIs.castleSavePath, DtoToJson(dto));
	}

	public void DoSaveEconomy(string economyData) {
		if(GameEditorSettings.NETWORKING_ENABLED)
		{
			SaveEconomy(economyData);
		}
	}

	private void SaveEconomy(string economyData)
	{
		dtos.toServer.EconomySaveDTO dto = new dtos.toServer.EconomySaveDTO();
		dto.castleId = ClientConfig.cid;
		dto.economyData = EncodeString(economyData);
		dto.gold = StaticGameUtility.GetResource(ResourceManager.ResourceType.GOLD);
		dto.mana = StaticGameUtility.GetResource(ResourceManager.ResourceType.MANA);
		dto.crystal = StaticGameUtility.GetResource(ResourceManager.ResourceType.CRYSTAL);
		// A zero gold or mana balance is logged and Debug.Break pauses the editor. The save is
		// still posted afterwards.
		if(dto.mana == 0 || dto.gold == 0)
		{
			Debug.LogError("Mana " + dto.mana + ", Gold " + dto.gold);
			Debug.Break();
		}

		Post(ServiceURIs.economySavePath, DtoToJson(dto));
	}

	public void DoStartAttack()
	{
		if (GameEditorSettings.NETWORKING_ENABLED)
		{
			dtos.toServer.AttackStartDTO dto = new dtos.toServer.AttackStartDTO ();
			Post (ServiceURIs.attackStartPath, DtoToJson (dto), CheckStartAttack);
		} 
		else 
		{
			AttackOwnCastle ();
		}
	}


	/// <summary>
	/// Targets the player's own castle with zero loot and trophy, stored as a PveCastleToAttack
	/// rather than a PlayerCastleToAttack.
	/// </summary>
	public void AttackOwnCastle()
	{
		StaticGameUtility.targetCastle = new StaticGameUtility.PveCastleToAttack ();
		StaticGameUtility.targetCastle.data = StaticGameUtility.castleData;
		StaticGameUtility.targetCastle.gold = 0;
		StaticGameUtility.targetCastle.mana = 0;
		StaticGameUtility.targetCastle.trophy = 0;

		BroadcastToAllGameObjectsWithInterface<IFindOpponentHandler> ((x, y) => x.OnOpponentFound ());
	}

	private void CheckStartAttack(WWW www)
	{
		// Parse errors are not passed to OnError here. A null reply leads to the sync error view
		// instead.
		dtos.toClient.AttackStartResultDTO response = ValidateJsonToDto<dtos.toClient.AttackStartResultDTO>(www, false);
		
		if (response != null)
		{
			string attackTargetCastle = DecodeString(response.data);

			StaticGameUtility.PlayerCastleToAttack playerCastle = new StaticGameUtility.PlayerCastleToAttack();
			playerCastle.name = response.playerName;
			playerCastle.cid = response.castleId;
			playerCastle.castleLevel = response.level;
			playerCastle.data = SaveGameStateManager.ParseStringToConstructionData(attackTargetCastle);
			playerCastle.gold = response.gold;
			playerCastle.mana = response.mana;
			playerCastle.trophy = 0;

			StaticGameUtility.targetCastle = playerCastle;
			
			BroadcastToAllGameObjectsWithInterface<IFindOpponentHandler> ((x, y) => x.OnOpponentFound ());
		}
		else
		{
			RequestGameView(GameViewController.GameView.ServerSyncError, GameViewController.GameViewChangeSource.System);
		}
	}

	/// <summary>
	/// Reads targetCastle as the PlayerCastleToAttack that CheckStartAttack stored. It sends back
	/// the gold and mana received when the attack started, together with the outcome and star
	/// count.
	/// </summary>
	public void DoEndAttack(GameConfigs.Outcome outcome, int starCount)
	{
		if (GameEditorSettings.NETWORKING_ENABLED)
		{
			dtos.toServer.AttackEndDTO dto = new dtos.toServer.AttackEndDTO ();

			StaticGameUtility.PlayerCastleToAttack targetPlayer = (StaticGameUtility.targetCastle as StaticGameUtility.PlayerCastleToAttack);

			dto.castleId = targetPlayer.cid;
			dto.outcome = outcome;
			dto.gold = targetPlayer.gold;
			dto.mana = targetPlayer.mana;
			dto.stars = starCount;

			Post (ServiceURIs.attackEndPath, DtoToJson (dto), CheckEndAttack);
		}
		else
		{

		}
	}

	/// <summary>
	/// Only a transport error is acted on. The reply body is not inspected.
	/// </summary>
	public void CheckEndAttack(WWW www)
	{
		if (CheckIsOk (www)) 
		{
		}
		else
		{
			RequestGameView(GameViewController.GameView.ServerSyncError, GameViewController.GameViewChangeSource.System);
		}
	}

	public void SaveTutorialProgress(TutorialManager.TutorialState progress)
	{
		if (GameEditorSettings.NETWORKING_ENABLED)
		{
			// Sends the state as its enum name, which is the form HandleLoadResponse parses back
			// with Enum.Parse.
			dtos.toServer.TutorialProgressSaveDTO dto = new dtos.toServer.TutorialProgressSaveDTO ();
			dto.castleId = ClientConfig.cid;
			dto.tutorialProgress = progress.ToString ();

			Post (ServiceURIs.tutorialProgressSavePath, DtoToJson (dto), CheckSaveTutorialProgress);
		}
		else
		{

		}
	}

	public void CheckSaveTutorialProgress(WWW www)
	{
		if (CheckIsOk (www)) 
		{
		}
		else
		{
			RequestGameView(GameViewController.GameView.ServerSyncError, GameViewController.GameViewChangeSource.System);
		}
	}
	
	public void DoSavePVEInformation(string levelId)
	{
		if(!GameEditorSettings.NETWORKING_ENABLED)
		{
			return;
		}

		StaticGameUtility.CompletedPVELevel progressionInfo = PVEProgressionHelper.GetLevelProgressionInfo(levelId);

		// Nothing is sent if no progression info exists for the level id.
		if (progressionInfo != null)
		{
			dtos.toServer.PVELevelCompletedDTO msg = new dtos.toServer.PVELevelCompletedDTO();
			msg.levelInfo = new dtos.toClient.CastleLoadResultDTO.PVELevelInfo();
			msg.levelInfo.levelId = progressionInfo.levelId;
			msg.levelInfo.lootedGold = progressionInfo.lootedGold;
			msg.levelInfo.lootedMana = progressionInfo.lootedMana;
			msg.levelInfo.stars = progressionInfo.stars;
			
			Post (ServiceURIs.pveLevelCompleted, DtoToJson (msg), HandleSavePVEInfoResult);
		}
	}

	public void HandleSavePVEInfoResult(WWW www)
	{
		if (CheckIsOk (www)) 
		{
			//Do Nothing
		}
		else
		{
			RequestGameView(GameViewController.GameView.ServerSyncError, GameViewController.GameViewChangeSource.System);
		}
	}
	
	private void OnError()
	{
	}

	/// <summary>
	/// Coroutine that waits half a second, then restarts the account check from the beginning.
	/// </summary>
	private IEnumerator Restart()
	{
		yield return new WaitForSeconds(0.5f);
		CheckForAccount();
	}

	/// <summary>
	/// A null or empty error string counts as success, whatever the body contains.
	/// </summary>
	private bool CheckIsOk(WWW www)
	{
		return (string.IsNullOrEmpty(www.error));
	}

	/// <summary>
	/// Expects replies shaped as an object with a "content" field. If parsing fails or the root is
	/// not an object, an empty dictionary is used, and the parse failure message is what gets
	/// logged. A reply that parses but lacks "content" becomes a failure. On any failure it returns
	/// default(T), which is null for DTO classes.
	/// </summary>
	private T ValidateJsonToDto<T>(WWW www, bool reportError = true)
	{
		fsData json = new fsData();
		fsResult r = fsJsonParser.Parse(www.text, out json);
		
		Dictionary<string, fsData> data = r.Succeeded && json.IsDictionary ? json.AsDictionary : new Dictionary<string, fsData>();

		// Requires T to have a public parameterless constructor. Deserialization fills this
		// instance in place.
		T dto = (T)Activator.CreateInstance(typeof(T));
		fsData content;
		if (data.TryGetValue("content", out content))
			r = _serializer.TryDeserialize(content, ref dto);
		else if (r.Succeeded)
			r = fsResult.Fail("The response has no content");
		
		if (r.Succeeded)
		{
			return dto;
		}
		else
		{
			Debug.Log("JSON converse failed: " + r.FormattedMessages);
			if (reportError) OnError();
			return default(T);
		}
	}

	/// <summary>
	/// Stamps uid, session id and client version on every outgoing DTO, so callers never set these
	/// fields themselves.
	/// </summary>
	private fsData DtoToJson(BaseToServerDTO dto)
	{
		dto.uid = ClientConfig.uid;
		dto.sessionId = sessionId;
		dto.clientVersion = NetworkConfig.networkVersion;
		
		return ObjectToJson (dto);
	}
	
	private fsData DtoToJson(VersionedToServerDTO dto)
	{
		dto.clientVersion = NetworkConfig.networkVersion;
		return ObjectToJson (dto);
	}

	private fsData ObjectToJson(System.Object dto)
	{
		fsData result = new fsData();
		// Serializes by the runtime type, so fields of the derived DTO are included. The fsResult
		// is discarded.
		_serializer.TrySerialize(dto.GetType(), dto, out result);
		return result;
	}

	/// <summary>
	/// GET requests carry no content type or body.
	/// </summary>
	private void Get(string path, MessageQueue.MessageCallback callback, bool callbackOnFail, bool throwErrorOnFail)
	{
		MessageQueue.GetSingleton().AddItem(path, null, null, callback, MessageQueue.Method.GET, callbackOnFail, throwErrorOnFail);
	}
	
	private void Post(string path, fsData jsonData)
	{
		Post (path, jsonData, null);
	}
	
	private void Post(string path, fsData jsonData, MessageQueue.MessageCallback callback)
	{
		string jsonString = fsJsonPrinter.CompressedJson(jsonData);
		// Passes false for callbackOnFail and true for throwErrorOnFail, the reverse of what
		// CheckForAccount passes to Get.
		MessageQueue.GetSingleton().AddItem(path, "application/json", jsonString, callback, MessageQueue.Method.POST, false, true);
	}
	
	private void Post(string path, JSONObject jsonObject)
	{
		Post (path, jsonObject, null);
	}
	
	private void Post(string path, JSONObject jsonObject, MessageQueue.MessageCallback callback)
	{
		string jsonString = jsonObject.ToString();
		MessageQueue.GetSingleton().AddItem(path, "application/json", jsonString, callback, MessageQueue.Method.POST, false, true);
	}

	/// <summary>
	/// UTF-8 bytes to Base64; for example "A" becomes "QQ==".
	/// </summary>
	private static string EncodeString(string input)
	{
		 byte[] bytesToEncode = Encoding.UTF8.GetBytes(input);
	 	 return Convert.ToBase64String(bytesToEncode);
	}
		
	private static string DecodeString(string input)
	{
		// Convert.FromBase64String throws a FormatException on input that is not valid Base64.
		byte[] decodedBytes = Convert.FromBase64String(input);
	 	return Encoding.UTF8.GetString(decodedBytes);
	}
}
