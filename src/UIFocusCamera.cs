/*
 * Holds the map camera's position and a shake effect. Shake runs one coroutine at a time. During
 * map play it vibrates the device unless vibration is muted and swings shakeOffset, which
 * finalPosition adds to cameraPosition. In any other state it shakes the battle field through
 * UIBattle.MoveField instead.
 */
using UnityEngine;
using System.Collections;

public class UIFocusCamera : MonoBehaviour
{
	public static UIFocusCamera instance
	{
		get
		{
			if (StageManager.instance != null)
			{
				return StageManager.instance.mapCamera;
			}

			return null;
		}
	}

	public UIMapObject focusObject;
	public Camera cam;
    public Vector2 cameraPosition;
	public Vector2 focusOffset;
    public float cameraSpeed = 2000;

	private Vector2 shakeOffset = Vector2.zero;
	public Vector2 finalPosition
	{
		get
		{
			return cameraPosition + shakeOffset;
		}
	}

    private IEnumerator shaker;
    public void Shake(float duration)
    {
        // A new shake while one is running is ignored, not queued or extended.
        if (shaker == null)
        {
            shaker = Shaker(duration);
            StartCoroutine(shaker);
        }
    }
    IEnumerator Shaker(float duration)
    {
        if (GAMEManager.instance.gameState == GameState.Play)
        {
            if (!SoundManager.instance.vibrationMute)
                Handheld.Vibrate();
            // Alternates right and left every 0.05s, 20 units each way, until the duration has
            // passed, then clears the offset.
            float finishTime = Time.time + duration;
            int direction = 0;
            while (Time.time < finishTime)
            {
                if (direction % 2 == 0)
                {
                    shakeOffset = Vector2.right * 20;
                }
                else
                {
                    shakeOffset = Vector2.left * 20;
                }

                yield return new WaitForSeconds(0.05f);
                ++direction;
            }

            shakeOffset = Vector2.zero;
        }
        else
        {
            // The battle shake is smaller and faster: 10 units every 0.03s, after which the field
            // returns to zero.
            float finishTime = Time.time + duration;
            int direction = 0;
            while (Time.time < finishTime)
            {
                if (direction % 2 == 0)
                {
                    UIBattle.instance.MoveField(Vector2.right * 10);
                }
                else
                {
                    UIBattle.instance.MoveField(Vector2.left * 10);
                }

                yield return new WaitForSeconds(0.03f);
                ++direction;
            }

            UIBattle.instance.MoveField(Vector2.zero);
        }

        // Clearing the handle lets the next Shake call start.
        shaker = null;
    }
}
