using UnityEngine;
using System.Collections.Generic;

//the players' chat: T opens a line, Return sends it to every player, Escape drops it
//shown in UIManager.chatboxes: its first TextMesh is the line being typed, the next ones the last messages, newest first
public class Chat : MonoBehaviour {
	//true while the player types a chat line
	public bool OnInput;

	GameManager gameMgr;
	TextMesh[] boxes;
	List<string> messages = new List<string>();
	string line = string.Empty;

	void Awake() {
		gameMgr = GetComponent<GameManager>();
	}

	void Start() {
		boxes = gameMgr.uimgr.chatboxes.GetComponentsInChildren<TextMesh>(true);
	}

	//after the other scripts' Update, so that the keys that open or close the line do nothing else
	void LateUpdate() {
		if(!OnInput){
			if(Input.GetKeyDown(KeyCode.T) && gameMgr.gameIsRunning && !gameMgr.disablePlayerInput){
				OnInput = true;
				line = string.Empty;
				ShowLine();
			}
			return;
		}

		if(Input.GetKeyDown(KeyCode.Escape)){
			Close();
			return;
		}

		foreach(char c in Input.inputString){
			if(c == '\b'){
				if(line.Length > 0){
					line = line.Substring(0, line.Length - 1);
				}
			}
			else if(c == '\n' || c == '\r'){
				Send();
				return;
			}
			else{
				line += c;
			}
		}

		if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)){
			Send();
			return;
		}

		ShowLine();
	}

	void Send() {
		if(line.Trim() != string.Empty){
			string name = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerName;
			networkView.RPC("ChatMessage", RPCMode.All, name + ": " + line);
		}
		Close();
	}

	void Close() {
		OnInput = false;
		line = string.Empty;
		ShowLine();
	}

	void ShowLine() {
		if(OnInput){
			boxes[0].text = "> " + line + "_";
		}
		else{
			boxes[0].text = string.Empty;
		}
	}

	[RPC]
	void ChatMessage(string message) {
		messages.Insert(0, message);
		if(messages.Count > boxes.Length - 1){
			messages.RemoveAt(messages.Count - 1);
		}
		for(int i = 0; i < messages.Count; i++){
			boxes[i + 1].text = messages[i];
		}
	}
}
