using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Grows a colored bar to percent of its parent's width.
/// </summary>
public class ProgressAssetBundle : MonoBehaviour
{
    [SerializeField] int barheight = 70;

    private float widthAim;
    public float percent;

    // Update is called once per frame. It changes the size of the progess bar
    void Update()
    {
        var widthParent = transform.parent.GetComponent<RectTransform>().rect.width; //Gets the width of the progress bar background
        // percent runs 0 to 100, so 50 on a 400-wide background gives 200. Mathf.Lerp clamps
        // Time.time to 1, so after the first second the width snaps to the target.
        widthAim = Mathf.Lerp(transform.GetComponent<RectTransform>().rect.width, widthParent * (percent / 100), Time.time); // interpolates the width by the percent variable
        transform.GetComponent<RectTransform>().sizeDelta = new Vector2(widthAim, barheight); //Sets the size to the colored progress bar

        //When the progress is complete the bar fills the whole background
        if (percent >= 100)
        {
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(widthParent, barheight); //Sets the size to the colored progress bar
        }
    }
}
