/*
 * Makes sure the Google Play main expansion (OBB) file is present and reports progress to boot
 * code. Begin either reports COMPLETED at once, when the file exists or the service says no
 * download is required, or starts the download service and listens to its state and progress
 * callbacks. Every state is written to _stateText and forwarded through onStateUpdate. COMPLETED
 * fills the bar and disables the component. Progress reports set a target, and Update moves the
 * bar toward it frame by frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ObbDownloadManager : MonoBehaviour
{
    public event Action<GooglePlayObbDownloadManager.STATE> onStateUpdate;

    public TextAsset publicKey;

    [SerializeField] private Text _stateText;
    [SerializeField] private Text _progressText;
    [SerializeField] private Scrollbar _progress;

    private static string[] Units = new[] {"Bytes", "KB", "MB", "GB", "TB"};

    private bool _downloading = false;
    private float _targetProgress;
    private float _progressSpeed;


    public void Begin()
    {
        if (GooglePlayObbDownloadManager.IsMainObbExist())
        {
            Debug.Log("obb file already existed. Do not need download");
            OnDownloadStateChanged(GooglePlayObbDownloadManager.STATE.COMPLETED);
            // Cleared after the call above wrote COMPLETED into it, so no text is shown when no
            // download happened.
            _stateText.text = string.Empty;
        }
        else
        {
            GooglePlayObbDownloadManager.PublicKey = publicKey.text;
            // Handlers are attached before the service starts, so state and progress reported
            // after the start reach this component.
            GooglePlayObbDownloadManager.downloadStateChanged += OnDownloadStateChanged;
            GooglePlayObbDownloadManager.downloadProgressUpdate += OnDownloadProgressUpdate;

            var result = GooglePlayObbDownloadManager.startDownloadServiceIfRequired();

            Debug.Log("startDownloadServiceIfRequired : " + result);
            if (result == GooglePlayObbDownloadManager.StartResult.NO_DOWNLOAD_REQUIRED)
            {
                OnDownloadStateChanged(GooglePlayObbDownloadManager.STATE.COMPLETED);
            }
            else
            {
                _downloading = true;
            }
        }
    }

    public bool downloading
    {
        get { return _downloading; }
    }

    private void OnDownloadStateChanged(GooglePlayObbDownloadManager.STATE state)
    {
        _stateText.text = state.ToString();
        if (onStateUpdate != null)
        {
            onStateUpdate(state);
        }

        if (state == GooglePlayObbDownloadManager.STATE.COMPLETED)
        {
            _progress.size = 1.0f;
            // Disabling stops Update, so the bar stays full.
            enabled = false;
            // _downloading is set only when the service started a download, so the dummy activity
            // runs only after a real download, and only once.
            if (_downloading)
            {
                GooglePlayObbDownloadManager.startDummyActivity();
                _downloading = false;
            }
        }
    }

    private string FormatSize(long bytes)
    {
        var size = (double) bytes;
        int unitIdx = 0;

        // Divides by 1024 while the value is above 1024 and counts the steps: 1,536,000 bytes
        // becomes 1500, then about 1.46, shown as 1.5MB.
        while (size > 1024f)
        {
            size = size / 1024f;
            unitIdx += 1;
        }

        return size.ToString("0.0") + Units[unitIdx];
    }

    private void OnDownloadProgressUpdate(GooglePlayObbDownloadManager.ProgressInfo progressInfo)
    {
        _progressText.text = progressInfo.currentSpeed + "KB/s";
        // The 1.0f factor makes the division floating point, giving the fraction of the total
        // done.
        AnimProgressTo(progressInfo.overallProgress * 1.0f / progressInfo.overallTotal);
    }

    private void AnimProgressTo(float progress)
    {
        _targetProgress = progress;
        // The speed is the remaining gap per second, so the bar reaches the target in about one
        // second; from 0.2 to 0.5 it grows 0.3 per second.
        _progressSpeed = _targetProgress - _progress.size;
    }

    private void Update()
    {
        if (_progress.size < _targetProgress)
        {
            _progress.size += Time.deltaTime * _progressSpeed;
        }
        else
        {
            // An overshoot or a lower target snaps the bar straight to the target.
            _progress.size = _targetProgress;
        }
    }
}
