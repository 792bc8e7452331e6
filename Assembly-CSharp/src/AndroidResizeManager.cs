/*
 * Reads the screen's width-to-height ratio once in Awake, maps it to an AspectRatio value, and
 * applies every configured change whose entry matches it. remove_ads later repeats this over a
 * second list with the same stored ratio. Each change runs as a coroutine that may wait, then sets
 * a local position or scale. Null entries at any level are logged with their hierarchy path and
 * skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AndroidResizeManager : MonoBehaviour {
	[SerializeField]
	private AndroidResize[] m_resize_list;
	[SerializeField]
	private AndroidResize[] m_resize_list_remove_ads;
	
	/// <summary>
	/// Set only in Awake; if no ratio matches it keeps its default, the first enum member
	/// NexusOne_480x800.
	/// </summary>
	private AndroidResize.AspectRatio m_ratio;
	
	private void Awake() {
		float screen_width = Screen.width;
		float screen_height = Screen.height;
		// Width over height, so portrait 480x800 gives 0.6; landscape screens give values above 1
		// and match no branch.
		float aspect_ratio = screen_width / screen_height;
	
		// Mathf.Approximately allows only a tiny float tolerance, so the ratio must match almost
		// exactly; the first matching branch wins.
		if(Mathf.Approximately(aspect_ratio, 320/480.0f)) {
			m_ratio = AndroidResize.AspectRatio.HTCLegend_320x480;
		}else if(Mathf.Approximately(aspect_ratio, 480/800.0f)) {
			m_ratio = AndroidResize.AspectRatio.NexusOne_480x800;
		}else if(Mathf.Approximately(aspect_ratio, 0.5625f) || Mathf.Approximately(aspect_ratio, 480/854.0f) || Mathf.Approximately(aspect_ratio, 0.56222546f)) {
			m_ratio = AndroidResize.AspectRatio.Droid_480x854;
		}else if(Mathf.Approximately(aspect_ratio, 0.6f) || Mathf.Approximately(aspect_ratio, 600/1024.0f)) {
			m_ratio = AndroidResize.AspectRatio.TegraTablet_600x1024;
		}else if(Mathf.Approximately(aspect_ratio, 800/1280.0f)) {
			m_ratio = AndroidResize.AspectRatio.Xoom_800x1280;
		}else {
			Debug.LogWarning("No matching aspect ratio found, Resolution: " + screen_width + "x" + screen_height + ", Aspect Ratio: " + aspect_ratio + ", Defaulting to 400x800");
		}

        // Applies the default layout changes for the detected ratio as soon as the object wakes.
        execute_resize(m_resize_list);
	}

    /// <summary>
    /// Relies on m_ratio from Awake, so it only selects the right entries once Awake has run.
    /// </summary>
    public void remove_ads() {
        execute_resize(m_resize_list_remove_ads);
    }

    void execute_resize(AndroidResize[] a_resize) {
        if (a_resize != null) {
            foreach (AndroidResize resize in a_resize) {
                if (resize != null) {
                    if (m_ratio == resize.get_aspect_ratio()) {
                        if (resize.get_resize_item_list() != null) {
                            foreach (AndroidResizeItem item in resize.get_resize_item_list()) {
                                if (item != null) {
                                    if (item.get_change_list() != null) {
                                        if (item.get_game_object() != null) {
                                            foreach (AndroidResizeChange change in item.get_change_list()) {
                                                if (change != null) {
                                                    // The transform changed is the item's target object,
                                                    // not the item's own game object; each change runs
                                                    // as a separate coroutine on this manager.
                                                    StartCoroutine(change_coroutine(item.get_game_object().transform, change.get_change_type(), change.get_change_values(), change.get_start_later()));
                                                }else {
                                                    Debug.LogWarning(GetGameObjectPath(item.gameObject) + " >>> change is null");
                                                }
                                            }
                                        }else {
                                            Debug.LogWarning(GetGameObjectPath(item.gameObject) +" >>> m_game_object is null");
                                        }
                                    }else {
                                        Debug.LogWarning(GetGameObjectPath(item.gameObject) +" >>> m_change_list is null");
                                    }
                                }else {
                                    Debug.LogWarning(GetGameObjectPath(resize.gameObject) +" >>> item is null");
                                }
                            }
                        }else {
                            Debug.LogWarning(GetGameObjectPath(resize.gameObject) +" >>> m_resize_item_list is null");
                        }
                    }
                }else {
                    Debug.LogWarning(GetGameObjectPath(gameObject) +" >>> resize is null");
                }
            }
        }else {
            Debug.LogWarning(GetGameObjectPath(gameObject) +" >>> m_resize_list is null");
        }
    }
	
	private IEnumerator change_coroutine(Transform target_transform, AndroidResizeChange.ChangeType type, Vector3 new_value, float delay) {
		if(delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		// Types other than LocalPosition and LocalScale match no case and leave the transform
		// unchanged.
		switch(type) {
		case AndroidResizeChange.ChangeType.LocalPosition:
			target_transform.localPosition = new_value;
			break;
		case AndroidResizeChange.ChangeType.LocalScale:
			target_transform.localScale = new_value;
			break;
		}
	}

    public static string GetGameObjectPath(GameObject obj) {
        string path = "/" + obj.name;
        // Prepends each ancestor's name up to the root, so Btn under Panel under Canvas gives
        // /Canvas/Panel/Btn.
        while (obj.transform.parent != null) {
            obj = obj.transform.parent.gameObject;
            path = "/" + obj.name + path;
        }
        return path;
    }
}
