using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the "Main" scene as soon as any of A, B, X, Y or Start is pressed.
/// </summary>
public class MenuHandler : MonoBehaviour
{
    public bool pressed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(XInput.ButtonPressed(XInput.Button.a) ||
            XInput.ButtonPressed(XInput.Button.b) ||
            XInput.ButtonPressed(XInput.Button.x) ||
            XInput.ButtonPressed(XInput.Button.y) ||
            XInput.ButtonPressed(XInput.Button.start))
        {
            SceneManager.LoadScene("Main");
            // Set after the load call, so it only records that a press was seen this frame.
            pressed = true;
        }
    }
}
