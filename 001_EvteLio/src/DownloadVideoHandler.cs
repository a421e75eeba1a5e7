/*
 * Offers, downloads and removes an optional intro video stored as downloadedVideo.mp4 under the
 * persistent data path. Start records whether that file exists in bestQualityVideoExist. Both
 * actions flip this flag, and the button label follows it. ShowDownloadVideoPopUp asks only on the
 * game's first run when the file is missing. Accepting calls DownloadRemoveVideo, which either
 * deletes an existing file at once or starts the DownloadVideo coroutine. Gamepads are blocked for
 * the whole operation, and selection is parked on NoVisibleButton until it ends.
 */
using UnityEngine;
using System.Collections;
using Game.Model;

public class DownloadVideoHandler : MonoBehaviour
{
    public LocalizeUILabel DownloadRemoveVideoLocalizeLabel;
    public Camera LoadCamera;
    public SimplyNotification DownloadQuestionPopUp;
    public SimplyNotification DownloadingPopUp;
    public UIButtonKeys NoVisibleButton;
    public UIButtonKeys DownloadRemoveVideoButton;
    public GameObject CampaignButton;
    private bool bestQualityVideoExist = false;
    private GamepadController padController;
    private string videoPath = string.Empty;

    void Start()
    {
        padController = GamepadController.Instance;
        enabled = false;
        videoPath = Application.persistentDataPath + "/downloadedVideo.mp4";
        bestQualityVideoExist = CheckIfExistBestQualityVideo(videoPath);
        LocalizeDownloadRemoveVideoButton();
    }

    public void ShowDownloadVideoPopUp()
    {
        if (!bestQualityVideoExist && GarroTix.SaveGameSystem.SaveGameSystem.Instance.IsFirstExecutionOfTheGame)
        {
            // Declining, like the else branch, moves selection to the campaign button.
            DownloadQuestionPopUp.ShowContinueCancel(Localizer.GetText("MENU_TEXT_DOWNLOADVIDEO_MESSAGE"), DownloadRemoveVideo, () =>
            {
                UICamera.selectedObject = CampaignButton;
            });
        }
        else
        {
            UICamera.selectedObject = CampaignButton;
        }
    }

    private void DownloadRemoveVideo()
    {
        padController.BlockGamepadsControllers(true);
        UICamera.selectedObject = NoVisibleButton.gameObject;
        if (bestQualityVideoExist)
        {
            System.IO.File.Delete(videoPath);
            // After the deletion the flag is false, so the label switches back to the download
            // text.
            bestQualityVideoExist = !bestQualityVideoExist;
            LocalizeDownloadRemoveVideoButton();
            UICamera.selectedObject = DownloadRemoveVideoButton.gameObject;
            padController.BlockGamepadsControllers(false);
        }
        else
        {
            StartCoroutine(DownloadVideo());
        }
    }

    private IEnumerator DownloadVideo()
    {
        enabled = true;
        DownloadingPopUp.Show(Localizer.GetText("MENU_TEXT_LIB_SHOP_CAMPAIGN_DOWNLOADING"), string.Empty);
        EvteLio.SpaceHulk.GUI.ThinkingIndicator.StartIndicating();
        WWW wwwDownload = new WWW("http://http.download.nvidia.com/tegrazone/videos/SH_gameIntro_tegra.mp4");
        // Waits here until the request finishes or fails.
        yield return wwwDownload;
        // The bytes are saved and the flag set before the result is checked. On failure, the
        // branch below calls DownloadRemoveVideo. Since the flag is now true, that call deletes
        // the file, flips the flag and label back, and unblocks the gamepads.
        System.IO.File.WriteAllBytes(videoPath,wwwDownload.bytes); 
        Debug.Log("Finish to write!");
        bestQualityVideoExist = !bestQualityVideoExist;
        LocalizeDownloadRemoveVideoButton();
        DownloadingPopUp.Close();
        enabled = false;
        if (wwwDownload == null || !wwwDownload.isDone || wwwDownload.error != null) 
        {
            Debug.LogError("(wwwDownload == null) = " + (wwwDownload == null));  
            if (wwwDownload.error != null)
            {
                Debug.LogError("wwwDownload.error = " + wwwDownload.error);
            }
            Debug.LogError("wwwDownload.isDone = " + wwwDownload.isDone);
            DownloadRemoveVideo();
        }
        wwwDownload = null; 
        // Selection returns to the download/remove button if it is shown, otherwise to the
        // campaign button.
        if (DownloadRemoveVideoButton.gameObject.activeInHierarchy)
            UICamera.selectedObject = DownloadRemoveVideoButton.gameObject;
        else
            UICamera.selectedObject = CampaignButton;
        EvteLio.SpaceHulk.GUI.ThinkingIndicator.StopAllIndication();
        padController.BlockGamepadsControllers(false); 
    }

    private bool CheckIfExistBestQualityVideo(string videoPath)
    {
        var downloadVideoExist = false;
        if (System.IO.File.Exists(videoPath))
        {
            downloadVideoExist = true;
        }
        return downloadVideoExist;
    }

    /// <summary>
    /// The label key follows the flag: remove text when the file exists, download text otherwise.
    /// Invalidate then refreshes the label.
    /// </summary>
    private void LocalizeDownloadRemoveVideoButton()
    {
        DownloadRemoveVideoLocalizeLabel.localizationKey = bestQualityVideoExist ? "MENU_TEXT_REMOVEVIDEO" : "MENU_TEXT_DOWNLOADVIDEO";
        DownloadRemoveVideoLocalizeLabel.Invalidate();
    }



}
