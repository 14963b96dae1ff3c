/*
 * Implements the RPC client callback interface and the error handler, routing server pushes into
 * the game. Alliance-channel chat goes to the payload's message handler, raw data goes to
 * RtmCallback, and entity bytes go to the entity manager given at construction before the
 * entity-updated event fires. Match results update the activity data and open the result dialog,
 * and notices become announcement banners.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanroren;
using Wrpc;
using WatcherSDK;
using Facebook.Unity;
using UI;

public class ClientService : Wrpc.IClientImpl, IErrorHandler {
	/// <summary>
	/// Set only by the constructor and used for every entity and bundle sync.
	/// </summary>
	EntityManager _tmpEntityManager;

	public ClientService (EntityManager em) {
		_tmpEntityManager = em;
	}

	public void MonsterAppeared(List<MonsterInfo> monsterInfos) {
	}

	public void PushChatMsg(ChatType chatType, string msg) {
		D.Log(Color.magenta, "ClientService PushChatMsg Called " + msg);
		// Chat types other than the alliance channel are logged and then dropped.
		if (chatType == ChatType.Avaalliance) {
			Chat.ChatMessage chatMsg = new Chat.ChatMessage();
			chatMsg.Decode(Utils.Json2Object(msg, true));
			if (Alliance1v1ActivityPayload.Instance.OnAlliance1v1MessageReceived != null) {
				Alliance1v1ActivityPayload.Instance.OnAlliance1v1MessageReceived(chatMsg);
			}
		}
	}

	public void PushData(string message) {
		D.Log(Color.magenta, "ClientService PushData Called " + message);
		RtmCallback.OnMessage(message);
	}

	public void SendMatchResult(MatchResult matchResult, uint playerScore) {
		D.Log(Color.magenta, "ClientService SendMatchResult Called ===== score = "+ playerScore);
		D.Log(Color.magenta, "ClientService SendMatchResult Called ===== matchResult = "+ Utils.Object2Json(matchResult));
		// The result is applied only when the player's city data is available and the city's K
		// location is an alliance 1v1 world. Otherwise it is ignored.
		if (PlayerData.inst.CityData.IsMyCityDataAvailable) {
			if (MapUtils.IsAlliance1v1World(PlayerData.inst.CityData.Location.K)) {
				ActivityManager.Instance.alliance1v1Data.Playerscore = playerScore;
				// The round is marked ended before the result dialog opens.
				ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState = Alliance1v1ActivityData.RoundState.ROUND_END;

				UIManager.inst.OpenDlg("Alliance1v1/AllianceVersusResultlDlg", new Alliance1v1ResultPopup.Parameter () {
					isFighting = false,
					matchResult = matchResult
				} , true, true, false);
			}
		}
	}

	public void SyncEntity(byte[] x) {
		// The bytes are applied first so that listeners read the updated CurrentEntity.
		_tmpEntityManager.ApplyEntity(x);
        if (NewNetworkManager.Instance.OnEntityUpdated != null)
            NewNetworkManager.Instance.OnEntityUpdated(EntityManager.CurrentEntity);
	}

	public void SyncEntityBundle(byte[] x) {
		_tmpEntityManager.ApplyBundle(x);
        if (NewNetworkManager.Instance.OnEntityUpdated != null)
            NewNetworkManager.Instance.OnEntityUpdated(EntityManager.CurrentEntity);
	}

	public void OnError(string err) {
		D.Error("[WatcherSDK] " + err);
	}

	public void PushHelpedByFriend(string app, string timestamp) {
		D.Log("rpc broadcast 900 " + app + ", " + timestamp);
	}

    public void PushTest1(string app, Wrpc.PlayerData data)
    {
        D.Log(string.Format("PushTest1 received {0} {1}", app, data));
    }

	public void Notice (string key, List<string> param) {
		// A null or empty key shows nothing.
		if (string.IsNullOrEmpty (key)) {
			return;
		}
		Dictionary<string, string> paramVars = new Dictionary<string, string> ();
		int index = 0;
		// Parameters are keyed by position, and each is translated, so ["a","b"] becomes {"0":
		// XLAT("a"), "1": XLAT("b")} for the localized template.
		foreach (var item in param) {
			paramVars.Add (index++.ToString (), Utils.XLAT(item));
		}
		UIManager.inst.systemAnnouncement.ShowMessage (I2.Loc.ScriptLocalization.GetWithPara (key, paramVars, true), true);
	}
}
