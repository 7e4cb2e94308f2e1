/*
 * Subscribes to Firebase Cloud Messaging events on Start. It logs each registration token it
 * receives, and the sender of each incoming message, to the Unity console.
 */
using UnityEngine;
using Firebase.Messaging;
public class FirebaseNotifications : MonoBehaviour {

	// Use this for initialization
	public void Start () {
		FirebaseMessaging.TokenReceived += OnTokenReceived;
		FirebaseMessaging.MessageReceived += OnMessageReceived;
	}

	public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
		UnityEngine.Debug.Log("Received Registration Token: " + token.Token);
	}

	public void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
		UnityEngine.Debug.Log("Received a new message from: " + e.Message.From);
	}
}
