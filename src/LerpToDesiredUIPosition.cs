using UnityEngine;

public class LerpToDesiredUIPosition : MonoBehaviour
{
    /// <summary>
    /// Share of the remaining gap closed each frame, so the movement depends on the frame rate.
    /// </summary>
    public float ease_factor = 0.1f;
    private RectTransform rt;
    private bool hidden;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        ProcessControls();
        Vector2 desired_position = Vector2.zero;
        if (hidden){
            // Hidden slides the panel 272 units left, and shown puts it back at the anchor.
            desired_position = new Vector2(-272f, 0f);
        }
        // Each frame closes 10% of the gap, so about 0.9^n of it is left after n frames.
        rt.anchoredPosition += (desired_position - rt.anchoredPosition) * ease_factor;
    }

    private void ProcessControls(){
        if (Input.GetKeyDown(KeyCode.Space)) {
            hidden = !hidden;
        }
    }
}
