// Stand-in for Photon PUN (classic API), not PUN: a local room with no server and no network.
// What this player sends is kept in PhotonNetwork.sent; what the other player sends, host/ hands in.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {}
}

public class PunRPC : System.Attribute {}

public enum PhotonTargets { All }

public class PhotonMessageInfo {}

public class PhotonPlayer {
	public int ID;
	public PhotonPlayer(int id) { ID = id; }
}

public class PhotonStream {
	public bool isWriting;
	public void SendNext(object obj) { PhotonNetwork.sent.Add("sync " + obj); }
	public object ReceiveNext() { return PhotonNetwork.arrived.Dequeue(); }
}

public static class PhotonNetwork {
	public static PhotonPlayer player = new PhotonPlayer(1);
	public static bool connected;
	public static bool inRoom;
	public static int sendRate;
	// What went to the other player, and the stream values that arrived from it.
	public static readonly List<string> sent = new List<string>();
	public static readonly Queue<object> arrived = new Queue<object>();

	public static bool ConnectUsingSettings(string gameVersion) {
		connected = true;
		return true;
	}
	public static bool LeaveRoom(bool becomeInactive = true) {
		inRoom = false;
		return true;
	}
	// The other player leaves the room.
	public static void OtherLeft() {
		foreach (GameObject go in Engine.objects.ToArray()) {
			go.SendMessage("OnPhotonPlayerDisconnected", new PhotonPlayer(3 - player.ID));
		}
	}
}

public class PhotonView : UnityEngine.MonoBehaviour {
	public UnityEngine.MonoBehaviour observed;

	// Runs at once, as PUN does for the sender, and is kept as sent to the other player.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		PhotonNetwork.sent.Add((methodName + " " + string.Join(" ", parameters)).Trim());
		Receive(methodName, parameters);
	}
	// Runs the [PunRPC] method of that name on this object, as for a call from the other player.
	public void Receive(string methodName, params object[] parameters) {
		foreach (UnityEngine.MonoBehaviour b in gameObject.GetComponents<UnityEngine.MonoBehaviour>()) {
			MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && m.IsDefined(typeof(PunRPC))) {
				m.Invoke(b, parameters);
			}
		}
	}
	// In the room, player 1 owns this view and writes the observed behaviour each frame; player 2
	// reads each value that arrived.
	void Update() {
		if (PhotonNetwork.inRoom && PhotonNetwork.player.ID == 1) {
			observed.gameObject.SendMessage("OnPhotonSerializeView", new PhotonStream { isWriting = true }, new PhotonMessageInfo());
		}
		while (PhotonNetwork.inRoom && PhotonNetwork.player.ID != 1 && PhotonNetwork.arrived.Count > 0) {
			observed.gameObject.SendMessage("OnPhotonSerializeView", new PhotonStream(), new PhotonMessageInfo());
		}
	}
}
