/*
 * Queues multiplayer notifications and free-form notification tables, and shows them one after
 * another through GlobalNotification. Producers call the static AddNotification overloads, which
 * append to a static list that exists even when no manager is in the scene. Once StartReading is
 * called on the instance, ReadNextNotification takes the item at the front and shows it. It passes
 * itself to GlobalNotification.Show as the last argument, so the queue advances only through that
 * callback. When the queue is empty, a coroutine polls every frame until something arrives.
 */
using Game.Model;
using EvteLio.SpaceHulk.GUI;
using EvteLio.SpaceHulk.Multiplayer;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationManager : MonoBehaviour {

    public static NotificationManager Instance { get; private set; }

    /// <summary>
    /// Static so that items added before the manager exists, or after it is destroyed, stay queued.
    /// Items enter only through the AddNotification overloads.
    /// </summary>
    private static List<object> notifications = new List<object>();

    /// <summary>
    /// Set once by StartReading so that repeated calls do not start a second reading chain.
    /// </summary>
    private bool reading = false;

    /// <summary>
    /// Whichever manager wakes last becomes Instance.
    /// </summary>
    private void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Removes the head before showing it, so each item is shown at most once. An item that is
    /// neither a Hashtable nor a NotificationMessage is logged and skipped by recursing to the next
    /// one.
    /// </summary>
    private void ReadNextNotification() {
        if(notifications.Count > 0) {
            object res = notifications[0];
            notifications.RemoveAt(0);

            Hashtable notificationData = res as Hashtable;
            if(notificationData != null) {
                ShowNotification(notificationData);
                return;
            }

            NotificationMessage notification = res as NotificationMessage;
            if(notification == null) {
                Debug.LogError("Unhandled notification type: " + res);
                ReadNextNotification();
                return;
            }
            ShowNotification(notification);
        }
        else
            StartCoroutine(WaitForNotification());
    }

    /// <summary>
    /// Polls once per frame until the list is non-empty, then resumes the normal read.
    /// </summary>
    private IEnumerator WaitForNotification() {
        int cid = CoroutineAnalyzer.RegisterCoroutineStart("NotificationManager::WaitForNotification()");
        while(notifications.Count == 0)
            yield return 1;

        ReadNextNotification();
    }

    /// <summary>
    /// Maps each message type to localized heading, subheading and description keys, and plays
    /// victory or failure music for some types. Each branch passes ReadNextNotification on. A type
    /// that matches no branch shows nothing and passes nothing on.
    /// </summary>
    private void ShowNotification(NotificationMessage notification) {
        if(notification.Type == NotificationMessageType.TurnStarted) {
            GlobalNotification.Show(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAME"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_YOURTURN"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_YOURTURN_DESC"), string.Empty, GlobalNotification.NotificationType.MultiplayerMessage, ReadNextNotification);
            return;            
        }

        if(notification.Type == NotificationMessageType.GameFinished) {
            GlobalNotification.Show(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAME"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAMEFINISHED"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAMEFINISHED_DESC"), string.Empty, GlobalNotification.NotificationType.MultiplayerMessage, ReadNextNotification);
            return;
        }

        if(notification.Type == NotificationMessageType.GameStarted) {
            GlobalNotification.Show(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAME"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAMESTARTED"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAMESTARTED_DESC"), string.Empty, GlobalNotification.NotificationType.MultiplayerMessage, ReadNextNotification);
            PlayVictoryMusic();
            return;
        }

        if(notification.Type == NotificationMessageType.InviteDeclined) {
            GlobalNotification.Show(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAMEINVITE"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_INVDECLINED"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_INVDECLINED_DESC"), string.Empty, GlobalNotification.NotificationType.MultiplayerMessage, ReadNextNotification);
            PlayFailureMusic();
            return;
        }

        if(notification.Type == NotificationMessageType.PlayerRevoked) {
            GlobalNotification.Show(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAME"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_WINBYFORFEIT"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_WINBYFORFEIT_DESC"), string.Empty, GlobalNotification.NotificationType.MultiplayerMessage, ReadNextNotification);
            PlayVictoryMusic();
            return;
        }

        if(notification.Type == NotificationMessageType.TeammateRevoked) {
            GlobalNotification.Show(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAME"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_LOSEBYFORFEIT"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_LOSEBYFORFEIT_DESC"), string.Empty, GlobalNotification.NotificationType.MultiplayerMessage, ReadNextNotification);
            PlayFailureMusic();
            return;
        }

        if(notification.Type == NotificationMessageType.InviteReceived) {
            // Needs at least one argument; the first is formatted into the description.
            GlobalNotification.Show(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAMEINVITE"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_INVRECEIVED"), string.Format(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_INVRECEIVEDFROM_DESC"), notification.Arguments[0]), string.Empty, GlobalNotification.NotificationType.MultiplayerMessage, ReadNextNotification);
            PlayVictoryMusic();
            return;
        }

        if(notification.Type == NotificationMessageType.InviteRevoked) {
            // Reads the second argument, so the message must carry at least two. For example,
            // arguments split from "a, b" put b in the description.
            GlobalNotification.Show(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAMEINVITE"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_INVREVOKED"), string.Format(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_INVREVOKEDBY_DESC"), notification.Arguments[1]), string.Empty, GlobalNotification.NotificationType.MultiplayerMessage, ReadNextNotification);
            PlayFailureMusic();
            return;
        }

        if(notification.Type == NotificationMessageType.AutoRevoked) {
            GlobalNotification.Show(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_GAME"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_TIMEOUTLOSS"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_MP_TIMEOUTLOSS_DESC"), string.Empty, GlobalNotification.NotificationType.MultiplayerMessage, ReadNextNotification);
            return;
        }                               
    }

    private void ShowNotification(Hashtable data) {

        // Each missing key falls back to an empty string, and a missing iconType falls back to
        // Unlock.
        GlobalNotification.Show(data.Read<string>("heading", string.Empty),
                                data.Read<string>("subHeading", string.Empty),
                                data.Read<string>("description", string.Empty),
                                data.Read<string>("iconName", string.Empty),
                                data.Read<GlobalNotification.NotificationType>("iconType", GlobalNotification.NotificationType.Unlock),
                                ReadNextNotification);
    }

    /// <summary>
    /// Plays nothing when no MainMenuController is active; the clip comes from that controller.
    /// </summary>
    private void PlayVictoryMusic() {
        if(MainMenuController.Instance != null)
            AudioHandler.Instance.PlayAudio(MainMenuController.Instance.victoryMusic, false);
    }

    /// <summary>
    /// Same guard as PlayVictoryMusic, using the failure clip.
    /// </summary>
    private void PlayFailureMusic() {
        if(MainMenuController.Instance != null)
            AudioHandler.Instance.PlayAudio(MainMenuController.Instance.failureMusic, false);
    }

    /// <summary>
    /// Static, so it can be called with no manager instance; the item waits until reading reaches
    /// it.
    /// </summary>
    public static void AddNotification(NotificationMessage notification) {
        notifications.Add(notification);
    }

    public static void AddNotification(Hashtable data) {
        notifications.Add(data);
    }

    /// <summary>
    /// Drops every queued item and asks GlobalNotification to hide the one currently shown.
    /// </summary>
    public static void Clear() {
        notifications.Clear();
        GlobalNotification.HideCurrent();
    }

    /// <summary>
    /// Only the first call starts the chain; later calls return at once.
    /// </summary>
    public void StartReading() {
        if(reading)
            return;
        reading = true;
        ReadNextNotification();
    }

    /// <summary>
    /// Clears the static Instance so it does not keep pointing at a destroyed object.
    /// </summary>
    protected void OnDestroy() {
        Instance = null;
    }
}
