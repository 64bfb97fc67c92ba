/*
 * Keeps the list of live map objects and runs a per-frame loop over them. Each frame the loop
 * moves them by velocity, eases the focus camera toward its target, then turns each map position
 * into a UI position relative to the camera. CreateMapObject only instantiates, so objects must
 * also be registered with AddMapObject before the loop moves or places them. SetMapObjectPosition
 * drops an object again once it falls far below the camera. StartBattle and FinishBattle stop and
 * restart the same loop and flag every object. CheckBlock and ReorderObjects read the same list to
 * find block hits and to sort sibling order by height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* 맵에 있는 오브젝트들을 총괄하며, 유니티의 3D 좌표계로 변환하는 역할
 * 맵 실제 좌표계 => x는 제한이 없는 무한대, y 아래가 0 위가 높이로 무한대
 * 유니티 3D 좌표계 => 가시 영역 범위만큼을 변환하여 표시.
 * 블럭의 경우 효과 범위가 블록 갯수에 따르며, 캐릭터는 블록 갯수만큼 반복하면서 표시.
 */
public class ObjectManager : MonoBehaviour
{
    [SerializeField] private GameObject[] prefMapObjects;

    /// <summary>
    /// Bounds on the camera-relative position: below bottom an object is destroyed, above top it is
    /// hidden, and past left or right it is wrapped by maxOffset.
    /// </summary>
    private static float topObjectOffset = 2000f;
    private static float bottomObjectOffset = -2000f;
    private static float leftObjectOffset = -826f;
    private static float rightObjectOffset = 826f;

    /// <summary>
    /// Only registered objects are moved, placed, flagged for battle or checked for blocks.
    /// </summary>
    private List<UIMapObject> mapObjectList = new List<UIMapObject>();
    /// <summary>
    /// Keeps the running IEnumerator so StopCoroutine stops that exact loop; it also serves as the
    /// is-running flag.
    /// </summary>
    private IEnumerator running = null;

    public static ObjectManager instance
    {
        get
        {
            if (StageManager.instance != null)
            {
                return StageManager.instance.objMgr;
            }
            return null;
        }
    }

    /// <summary>
    /// Returns the UIMapObject of a new copy of the first prefab whose name equals objectId, or
    /// null if none matches. The copy is renamed to objectId instead of keeping the "(Clone)"
    /// suffix that Instantiate adds. The new object is not added to mapObjectList.
    /// </summary>
    public UIMapObject CreateMapObject(string objectId, Transform parent = null)
    {
        for (int i = 0; i < prefMapObjects.Length; ++i)
        {
            if (prefMapObjects[i].name == objectId)
            {
                GameObject newObject = null;
                if (parent == null)
                {
                    newObject = Instantiate(prefMapObjects[i]);
                }
                else
                {
                    newObject = Instantiate(prefMapObjects[i], parent);
                }

                if (newObject != null)
                {
                    newObject.name = objectId;
                    return newObject.GetComponent<UIMapObject>();
                }
            }
        }
        return null;
    }

    public void AddMapObject(UIMapObject obj)
    {
        // Adding the same object twice is ignored, so AddMapObject never makes an object move
        // twice per frame.
        if (!mapObjectList.Contains(obj))
        {
            mapObjectList.Add(obj);
        }
    }

    public void RemoveMapObject(UIMapObject obj)
    {
        mapObjectList.Remove(obj);
    }

    public void StartRunning()
    {
        // A second call while the loop runs does nothing, so two loops never advance objects
        // together.
        if (running == null)
        {
            running = Running();
            StartCoroutine(running);
        }
    }

    public void StopRunning()
    {
        if (running != null)
        {
            StopCoroutine(running);
            running = null;
        }
    }

    public void StartBattle()
    {
        // Stopping the loop freezes movement, camera tracking and placement until FinishBattle
        // restarts it.
        StopRunning();

        for (int i = 0; i < mapObjectList.Count; ++i)
        {
            mapObjectList[i].SetBattle(true);
        }
    }

    public void FinishBattle()
    {
        StartRunning();

        for (int i = 0; i < mapObjectList.Count; ++i)
        {
            mapObjectList[i].SetBattle(false);
        }
    }

    /// <summary>
    /// The order within each frame matters: positions advance first, the camera follows the moved
    /// target, and only then are objects placed against the new camera position.
    /// </summary>
    IEnumerator Running()
    {
        while(true)
        {
            for (int i = 0; i < mapObjectList.Count; ++i)
            {
                UIMapObject obj = mapObjectList[i];

                if (obj.velocity != Vector2.zero)
                {
                    // Scaled by both Unity's deltaTime and TimeManager.timeScale, so a TimeManager
                    // scale of 0 halts movement while frames keep running.
                    obj.mapPosition += (obj.velocity * Time.deltaTime * TimeManager.timeScale);
                }
            }

            UIFocusCamera cam = UIFocusCamera.instance;

            if (cam.focusObject != null)
            {
                // The camera's y snaps to the target; only x is eased.
                cam.cameraPosition.y = cam.focusObject.mapPosition.y - cam.focusOffset.y;

                float x = cam.focusObject.mapPosition.x - cam.focusOffset.x;

                // x moves toward the target by cameraSpeed per second and is clamped so it never
                // overshoots. From 0 toward 10 with a step of 4, it goes to 4, then 8, then 10
                // instead of 12.
                if (x < cam.cameraPosition.x)
                {
                    cam.cameraPosition.x -= (cam.cameraSpeed * Time.deltaTime * TimeManager.timeScale);
                    if (x > cam.cameraPosition.x)
                    {
                        cam.cameraPosition.x = x;
                    }
                }
                else if (x > cam.cameraPosition.x)
                {
                    cam.cameraPosition.x += (cam.cameraSpeed * Time.deltaTime * TimeManager.timeScale);
                    if (x < cam.cameraPosition.x)
                    {
                        cam.cameraPosition.x = x;
                    }
                }
            }

            for (int i = 0; i < mapObjectList.Count; ++i)
            {
                SetMapObjectPosition(mapObjectList[i]);
            }

            // Called after placement so the stage sees this frame's positions.
            StageManager.instance.CheckPlayerPosition();

            yield return null;
        }
    }

    public void SetMapObjectPosition(UIMapObject obj)
    {
        // uiPos is the position relative to the camera's finalPosition and becomes the object's
        // localPosition.
        Vector3 uiPos = obj.mapPosition - UIFocusCamera.instance.finalPosition;

        // 아래로 멀어짐
        if (uiPos.y < bottomObjectOffset)
        {
            // An object left far below the camera is destroyed and unregistered, so it never comes
            // back.
            GameObject.Destroy(obj.gameObject);
            RemoveMapObject(obj);
            return;
        }
        // 위로 멀어짐
        else if (uiPos.y > topObjectOffset)
        {
            // Hidden but still registered, so it reappears once the camera comes close again.
            if (obj.gameObject.activeSelf)
            {
                obj.gameObject.SetActive(false);
            }
            return;
        }
        else
        {
            if (!obj.gameObject.activeSelf)
            {
                obj.gameObject.SetActive(true);
            }
        }

        // 카메라를 따라 다님
        if (obj.followCamera)
        {
            // Objects that follow the camera use their map x as their UI x, skipping both the
            // camera offset and the wrap.
            uiPos.x = obj.mapPosition.x;
        }
        // 왼쪽으로 멀어짐
        else if (uiPos.x < leftObjectOffset)
        {
            // Shifts x by whole maxOffset widths until it is back in range, so the map repeats
            // sideways. With maxOffset 1000, an x of -2000 becomes -1000 and then 0. maxOffset
            // must be positive or this loop never ends.
            while(uiPos.x < leftObjectOffset)
            {
                uiPos.x += StageManager.instance.maxOffset;
            }
        }
        // 오른쪽으로 멀어짐
        else if (uiPos.x > rightObjectOffset)
        {
            while (uiPos.x > rightObjectOffset)
            {
                uiPos.x -= StageManager.instance.maxOffset;
            }
        }

        obj.thisTransform.localPosition = uiPos;

        // An object not yet shown gets OnShow once its y is no more than half the screen height.
        if (!obj.isShown)
        {
            if (uiPos.y <= UIManager.instance.screenSize.y / 2)
            {
                obj.OnShow();
            }
        }
    }

    /// <summary>
    /// Tells whether any shown Block object covers pos in block units. pos.x is first wrapped into
    /// 0 to blockCount-1: with blockCount 8, -3 becomes 5 and 11 becomes 3.
    /// </summary>
    public bool CheckBlock(Vector2 pos)
    {
        // 최대 좌표 범위 맞춰줌
        while (pos.x < 0f)
        {
            pos.x += StageManager.instance.blockCount;
        }
        pos.x %= StageManager.instance.blockCount;

        for (int i = 0; i < mapObjectList.Count; ++i)
        {
            if (mapObjectList[i].isShown && mapObjectList[i] is UIEffecterObject)
            {
                UIEffecterObject obj = mapObjectList[i] as UIEffecterObject;
                if (obj.objType == ObjectType.Block)
                {
                    // A block with an effect area covers each offset from its blockPosition, with
                    // x taken modulo blockCount; a block without one covers only its own cell.
                    if (obj.effectArea.Length > 0)
                    {
                        for (int j = 0; j < obj.effectArea.Length; ++j)
                        {
                            Vector2 v = obj.blockPosition + obj.effectArea[j];
                            v.x %= StageManager.instance.blockCount;
                            if (v == pos)
                            {
                                return true;
                            }
                        }
                    }
                    else if (obj.blockPosition == pos)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// For each object under objectRoot, looks at the later list entries under the same root. It
    /// finds the one with the lowest y that is still below object i and moves that object's
    /// transform to sibling index i. Only transforms are reordered; mapObjectList keeps its order.
    /// </summary>
    public void ReorderObjects()
    {
        for (int i = 0; i < mapObjectList.Count; ++i)
        {
            if (mapObjectList[i].thisTransform.parent == StageManager.instance.objectRoot)
            {
                // minYpos is read only after minObj is set, so its starting value of -1 has no
                // effect.
                float minYpos = -1f;
                UIMapObject minObj = null;

                for (int j = (i + 1); j < mapObjectList.Count; ++j)
                {
                    if (mapObjectList[j].thisTransform.parent == StageManager.instance.objectRoot)
                    {
                        if (minObj == null)
                        {
                            if (mapObjectList[j].mapPosition.y < mapObjectList[i].mapPosition.y)
                            {
                                minYpos = mapObjectList[j].mapPosition.y;
                                minObj = mapObjectList[j];
                            }
                        }
                        else
                        {
                            if (mapObjectList[j].mapPosition.y < minYpos)
                            {
                                minYpos = mapObjectList[j].mapPosition.y;
                                minObj = mapObjectList[j];
                            }
                        }
                    }
                }

                if (minObj != null)
                {
                    minObj.thisTransform.SetSiblingIndex(i);
                }
            }
        }
    }
}
