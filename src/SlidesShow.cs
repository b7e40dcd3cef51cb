/*
 * Shows objects one at a time, each for its entry in stayTimes, driven by a coroutine. When
 * skipOnClick is set, clicks advance early or Skip ends at once. When the show ends, _OnFinished
 * fires at once or through DelayHide of the last object. stayTimes needs an entry for each object.
 */
using UnityEngine;
using System.Collections;
using System;
using Game.Extension.Utils;

public class SlidesShow : MonoExtension
{
    public GameObject[] objects;
    public float[] stayTimes;
    public Action _OnFinished;
    public bool skipOnClick;
    private int currentIndex;
    private GameObject currentObject;

    public void StartShow()
    {
        for (var i = 0; i < objects.Length; ++i)
        {
            NGUITools.SetActiveSelf(objects[i], false);
        }
        // Starting at -1 makes the first NextObject show index 0.
        currentIndex = -1;
        StartCoroutine("ShowObjects");
    }

    /// <summary>
    /// A manual advance doesn't reset the coroutine's current wait, which advances again when it
    /// ends.
    /// </summary>
    public void NextStep()
    {
        if (skipOnClick)
        {
            NextObject();
        }
    }

    public void Skip()
    {
        if (skipOnClick)
        {
            StopCoroutine("ShowObjects");
            currentIndex = -1;
            GeneralUtils.Invoke(_OnFinished, false);
        }
    }

    void OnClick()
    {
        NextStep();
    }

    private void NextObject()
    {
        Debug.Log("NextObject1");
        ++currentIndex;
        // Going past the last object ends the show without hiding it.
        if (currentIndex >= objects.Length)
        {
            EndShowObjects(false);
            return;
        }
        Debug.Log("NextObject2");
        if (null != currentObject)
        {
            DelayHide(currentObject, null);
        }
        Debug.Log("NextObject3");
        var obj = objects[currentIndex];
        NGUITools.SetActiveSelf(obj, true);
        currentObject = obj;
    }

    IEnumerator ShowObjects()
    {
        while (currentIndex < objects.Length - 1)
        {
            NextObject();
            yield return new WaitForSeconds(stayTimes[currentIndex]);
        }
        // The last object is hidden only when clicks cannot skip.
        EndShowObjects(!skipOnClick);
    }

    private void EndShowObjects(bool hideLast)
    {
        if (null != currentObject)
        {
            if (!hideLast)
            {
                GeneralUtils.Invoke(_OnFinished, false);
            }
            else
            {
                DelayHide(currentObject, _OnFinished);
            }
            // The callback and object are cleared so a second end call does nothing.
            _OnFinished = null;
            currentObject = null;
            StopCoroutine("ShowObjects");
        }
    }
}
