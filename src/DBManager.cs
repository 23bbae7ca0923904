using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Keeps the game's records on the device, one folder a table, and posts them to the data server.
/// A record is dropped only once the server has answered that it took it.
/// </summary>
public static class DBManager {

	const string serverUrl = "https://data.example/store.php";
	static GameObject sender;

	class Sender : MonoBehaviour {
	}

	static string TableFolder (string tableName) {
		return Path.Combine (Application.persistentDataPath, "Records", tableName);
	}

	public static void saveData (string tableName, JSONObject record) {
		Directory.CreateDirectory (TableFolder (tableName));
		File.WriteAllText (Path.Combine (TableFolder (tableName), System.DateTime.Now.Ticks + ".json"), record.ToString ());
	}

	/// <summary>
	/// One upload at a time: a call while records are being sent leaves them to that upload.
	/// </summary>
	public static void sendData () {
		if (sender)
			return;
		sender = new GameObject ("DBSender");
		Object.DontDestroyOnLoad (sender);
		sender.AddComponent<Sender> ().StartCoroutine (SendRecords ());
	}

	static IEnumerator SendRecords () {
		string root = Path.Combine (Application.persistentDataPath, "Records");
		string[] tables = Directory.Exists (root) ? Directory.GetDirectories (root) : new string[0];
		foreach (string table in tables) {
			foreach (string file in Directory.GetFiles (table, "*.json")) {
				WWWForm form = new WWWForm ();
				form.AddField ("request", "send");
				form.AddField ("table", Path.GetFileName (table));
				form.AddField ("data", File.ReadAllText (file));
				Dictionary<string, string> headers = new Dictionary<string, string> ();
				headers.Add ("Authorization", "Basic " + System.Convert.ToBase64String (System.Text.Encoding.UTF8.GetBytes ("USERNAME:PASSWORD")));
				WWW www = new WWW (serverUrl, form.data, headers);

				yield return www;
				if (!string.IsNullOrEmpty (www.error) || www.text != "OK") {
					Debug.Log ("records kept: " + (www.error ?? www.text));
					Object.Destroy (sender);
					yield break;
				}
				File.Delete (file);
			}
		}
		Object.Destroy (sender);
	}
}
