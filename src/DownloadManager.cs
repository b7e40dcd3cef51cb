using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Extension.Asset;

/// <summary>
/// Runs the downloads of AssetManager as coroutines. _Progress is how much of the downloads started
/// since it was last idle is done (1 when idle). While _ShowLoading is set, each download shows
/// the communication page as it runs.
/// </summary>
public sealed class DownloadManager : GlobalMonoSingleton<DownloadManager>
{
    public bool _ShowLoading { get; set; }

    private List<WWW> running = new List<WWW>();
    private int startedCount;
    private int finishedCount;

    public float _Progress
    {
        get
        {
            if (startedCount == 0) return 1.0f;
            float done = finishedCount;
            for (int i = 0; i < running.Count; i++)
            {
                done += running[i].progress;
            }
            return Mathf.Clamp01(done / startedCount);
        }
    }

    internal void Download(DownloadableObject obj)
    {
        StartCoroutine(DownloadRoutine(obj));
    }

    private IEnumerator DownloadRoutine(DownloadableObject obj)
    {
        bool showLoading = _ShowLoading;
        if (showLoading) AddCommunication(1);
        startedCount++;

        using (WWW www = new WWW(obj._Url))
        {
            running.Add(www);
            yield return www;
            running.Remove(www);

            finishedCount++;
            // Everything started so far is done, so the next download starts a new count.
            if (finishedCount >= startedCount)
            {
                startedCount = 0;
                finishedCount = 0;
            }
            if (showLoading) AddCommunication(-1);

            obj.FinishDownload(www);
        }
    }

    private void AddCommunication(int count)
    {
        if (InterfaceManager.IsInterfaceLoaded<CommunicationInterface>())
        {
            InterfaceManager.GetInterface<CommunicationInterface>().AddCommunication(count);
        }
    }
}
