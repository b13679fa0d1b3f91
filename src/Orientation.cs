/*
 * Switches a GridLayoutGroup between fixed rows and fixed columns to match the screen's aspect. In
 * the editor this happens each frame; in play mode it happens at Start and whenever the screenshot
 * tool reports a new size. TestResolutionAdapter forwards each size to every Orientation in the
 * scene, and Capture starts a screenshot run on the S key.
 */
using QuadaVel;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Orientation : MonoBehaviour
{
    private GridLayoutGroup layout;

    private void Awake()
    {
        layout = GetComponent<GridLayoutGroup>();
    }

    private void Start()
    {
        OnResolutionChanged(Screen.width, Screen.height);
    }

    public void OnResolutionChanged(int width, int height)
    {
        // Only strictly wider screens use rows, so a square size such as 800x800 falls to columns.
        if (width > height)
        {
            layout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        }
        else
        {
            layout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        }
    }

    private void Update()
    {
        // Outside play mode this keeps the layout following Game view size changes, since Start
        // runs only once.
        if (!Application.isPlaying)
        {
            OnResolutionChanged(Screen.width, Screen.height);
        }
    }
}

public class TestResolutionAdapter : ResolutionAdapter
{
    public override void OnResolutionChanged(QuadaVel.Resolution resolution)
    {
        Orientation[] orientations = FindObjectsOfType<Orientation>();
        for (int i = 0; i < orientations.Length; i++)
        {
            orientations[i].OnResolutionChanged(resolution.Width, resolution.Height);
        }
    }
}

public class Capture : MonoBehaviour
{
    ScreenshotsTool ss;

    private void Start()
    {
        ss = ScreenshotsTool.Instance;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            ss.Capture();
        }
    }
}
