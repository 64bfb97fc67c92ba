/*
 * Keeps a game-wide play/pause flag separate from Unity's timeScale and totals the time spent
 * stopped. Pause and Play flip the flag and track the stop interval; the Hard variants also set
 * Time.timeScale; OnApplicationPause tracks app suspension and forwards it to the onPause and
 * onResume callbacks.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public static TimeManager instance
    {
        get
        {
            if (GAMEManager.instance != null)
            {
                return GAMEManager.instance.timeMgr;
            }
            return null;
        }
    }

    /// <summary>
    /// Reads 0 while paused, even if Unity's scale is nonzero.
    /// </summary>
    public static float timeScale
    {
        get
        {
            if (timeState == TimeState.Play)
            {
                return Time.timeScale;
            }
            else
            {
                return 0;
            }
        }
    }

    public static TimeState timeState = TimeState.Play;

    public Commons.SimpleDelegate onResume = null;
    public Commons.SimpleDelegate onPause = null;

    /// <summary>
    /// trashTime totals seconds spent stopped; stopTime starts at -1 so nothing is added before the
    /// first stop, e.g. stopped at 10 and resumed at 13 adds 3.
    /// </summary>
    float trashTime = 0;
    float stopTime = -1;

    public bool Play()
    {
        if (timeState == TimeState.Pause)
        {
            if (stopTime > 0)
            {
                trashTime += (Time.time - stopTime);
            }
            timeState = TimeState.Play;

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool PlayHard()
    {
        // Time.timeScale is reset to 1 even when Play returns false.
        Play();
        Time.timeScale = 1;
        return true;
    }

    public bool Pause()
    {
        if (timeState == TimeState.Play)
        {
            stopTime = Time.time;

            timeState = TimeState.Pause;

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool PauseHard()
    {
        Pause();
        Time.timeScale = 0;
        return true;
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            if (onResume != null)
            {
                onResume();
            }

            if (stopTime > 0)
            {
                trashTime += (Time.time - stopTime);
            }
        }
        else
        {
            stopTime = Time.time;
            if (onPause != null)
            {
                onPause();
            }
        }
    }
}
