/*
 * Static helpers and Transform/RectTransform extension methods for the UI: rect sizes and aspect,
 * name searches through child hierarchies, normalized scroll positions, placing a rect at a world
 * point, on-screen visibility of a rect's corners, and thousands formatting of numbers. The
 * searches walk the hierarchy with GetChild and compare names exactly. The position helpers return
 * -1 when input is missing or the height is not positive.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
public static class Utility

{

    public static float RectToAspect(RectTransform rect)
    {
        float shortSide = Mathf.Min(rect.rect.width, rect.rect.height);
        float longSide = Mathf.Max(rect.rect.width, rect.rect.height);
        // Always at least 1 whatever the orientation: 720 by 1280 and 1280 by 720 both give about
        // 1.78. A zero side makes the float division infinite or NaN.
        return longSide / shortSide;
    }
    public static Vector2 GetResulation(RectTransform rect)
    {
        return new Vector2(rect.rect.width, rect.rect.height); ;
    }
    public static Vector2 GetRealResulation(RectTransform rect)
    {
        float rx = rect.rect.width / 1280f;
        float ry = rect.rect.height / 720f;
        // Scales the screen size by the rect's share of a 1280 by 720 reference, times 1.3. A 1280
        // by 720 rect on a 1920 by 1080 screen gives 2496 by 1404.
        return new Vector2(Screen.width * rx*1.3f, Screen.height * ry*1.3f);
    }
    public static GameObject FindInChilld(this Transform parent, string name)
    {
        // Only direct children are compared, and the first child with the name wins.
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child.gameObject;
            }
        }

        return null;
    }
    public static GameObject FindDeepChilld(this Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child.gameObject;
            }
            else
            {
                // Depth first: a match deep under an earlier sibling is returned before a later
                // direct child with the same name.
                GameObject res = FindDeepChilld(child, name);
                if (res != null)
                {
                    return res;
                }
            }
        }

        return null;
    }

    public static void SetActiveChilds(this Transform parent, bool active)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).gameObject.SetActive(active);
        }

    }
    public static T FindInChilds<T>(Transform parent, string objectName)
    {
        T res = default(T);

        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == objectName)
            {
                T comp = child.GetComponent<T>();
                // Exact type match only, so a subclass of T is not accepted; a missing component
                // leaves res as it is.
                if (comp != null && comp.GetType() == typeof(T))
                {
                    res = comp;

                }
            }
            else if (child.childCount > 0)
            {
                // Only children with another name are searched further, and the result replaces
                // res, so a failed subtree leaves it at default.
                res = FindInChilds<T>(child, objectName);
            }
            if (res != null)
            {
                break;
            }
        }
        return res;
    }

    public static T Find<T>(string objectName)
    {
        T res = default(T);

        // GameObject.Find only finds active objects, and the component must be exactly of type T,
        // not a subclass.
        GameObject found = GameObject.Find(objectName);
        if (found != null)
        {
            T comp = found.GetComponent<T>();
            if (comp != null && comp.GetType() == typeof(T))
            {
                res = comp;

            }
        }


        if (res == null)
        {
            // Logged for a missing object or for a component of another type; the caller still
            // gets default(T).
            Debug.Log(objectName + " object Not Exist in this Scene");
        }
        return res;
    }

    public static float GetNormalLocalPosition(RectTransform parent, RectTransform item)
    {
        if (parent != null && item != null)
        {
            
            Vector2 size = parent.sizeDelta;
            Vector3 itemPosition = item.localPosition;
            Debug.Log("size=" + size.y.ToString() + "pos=" + itemPosition.y.ToString() + "result=>" +(1-Mathf.Abs(itemPosition.y) / Mathf.Abs(size.y)).ToString());
            // With a content height of 1000 and an item y of -250 the result is 0.75; y of 0 gives
            // 1 and y of -1000 gives 0.
            if (size.y > 0f)
            {
                return 1 - Mathf.Abs(itemPosition.y) / Mathf.Abs(size.y);
            }
            else
            {
                return -1f;
            }
        }
        else
        {
            return -1f;
        }
    }
    public static float GetNormalLocalPosition(ScrollRect scrollRect, RectTransform item)
    {
        if (scrollRect.content != null && item != null)
        {

            Vector2 size = scrollRect.content.sizeDelta;
            Vector3 itemPosition = item.localPosition;
            Debug.Log("size=" + size.y.ToString() + "pos=" + itemPosition.y.ToString() + "result=>" + (1 - Mathf.Abs(itemPosition.y+ scrollRect.viewport.sizeDelta.y) / Mathf.Abs(size.y)).ToString());
            if (size.y > 0f)
            {
                // The viewport height is added to the item's y before taking the absolute value.
                // Content 2000, viewport 500 and item y -1200 give 1 - 700/2000 = 0.65.
                return 1 - (Mathf.Abs(itemPosition.y + scrollRect.viewport.sizeDelta.y) / Mathf.Abs(size.y));
            }
            else
            {
                return -1f;
            }
        }
        else
        {
            return -1f;
        }
    }
    public static float GetNormalLocalPosition(RectTransform parent, RectTransform item,RectTransform snapPoint)
    {
        if (parent != null && item != null)
        {

            Vector2 size = parent.sizeDelta;
            Vector3 snapOffset = snapPoint.localPosition;
            // The snap point's local offset shifts the item position before the same 1 - |y| /
            // height formula is applied.
            Vector3 newPos = item.localPosition+snapOffset;
            Debug.Log("size=" + size.y.ToString() + "pos=" + newPos.y.ToString() + "result=>" + (1 - Mathf.Abs(newPos.y) / Mathf.Abs(size.y)).ToString());
            if (size.y > 0f)
            {
                return 1 - Mathf.Abs(newPos.y) / Mathf.Abs(size.y);
            }
            else
            {
                return -1f;
            }
        }
        else
        {
            return -1f;
        }
    }
    public static Vector2 WorldToViewPoint(Vector3 pos)
    {
        return GameCamera.P.mainCam.WorldToViewportPoint(pos);
    }
    public static void SetWorldPosition(this RectTransform rect, Vector3 pos)
    {
        Vector2 viewportPosition = Utility.WorldToViewPoint(pos);
       
       
        // Both anchors collapse to the viewport point of pos, so the rect's anchored position is
        // measured from where pos appears on screen.
        rect.anchorMax= viewportPosition;
        rect.anchorMin = viewportPosition;
       

    }

    /// <summary>
    /// Counts, from 0 to 4, how many world corners project inside the screen rectangle; only the x
    /// and y of each screen point are tested.
    /// </summary>
    private static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height); // Screen space bounds (assumes camera renders across the entire screen)
        Vector3[] objectCorners = new Vector3[4];
        rectTransform.GetWorldCorners(objectCorners);

        int visibleCorners = 0;
        Vector3 tempScreenSpaceCorner; // Cached
        for (var i = 0; i < objectCorners.Length; i++) // For each corner in rectTransform
        {
            tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]); // Transform world space position of corner to screen space
            if (screenBounds.Contains(tempScreenSpaceCorner)) // If the corner is inside the screen
            {
                visibleCorners++;
            }
        }
        return visibleCorners;
    }

    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) == 4; // True if all 4 corners are visible
    }
    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) > 0; // True if any corners are visible
    }
    public static bool IsVisible(RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) > 0; // True if any corners are visible
    }
    /// <summary>
    /// The format groups digits by the current culture's separator and keeps at least one digit:
    /// 1234567 gives 1,234,567 under an English culture, and 0 gives 0.
    /// </summary>
    public static string SeparatThousands(this long number)
    {
        return number.ToString("#,##0");
    }
    
}
