 /*
  * Saves a screenshot when key is pressed, named with the product name, the screen size and a
  * counter.
  */
 using UnityEngine;
 
 public class takeScreenShot : MonoBehaviour
 {

    private string resolution;

     public KeyCode key = KeyCode.G;   //the key that takes the screenshot

     private void Start() {

     }

     private void Update()
     {
         if (Input.GetKeyDown(key))
         {
             resolution = "" + Screen.width + "X" + Screen.height;
             // Supersize 1 keeps native resolution; the counter in PlayerPrefs key "number"
             // persists between runs, so file names do not repeat.
             ScreenCapture.CaptureScreenshot(Application.productName + "_ScreenShot-" + resolution + "-" + PlayerPrefs.GetInt("number", 0) + ".png", 1);
             PlayerPrefs.SetInt("number",PlayerPrefs.GetInt("number",0) + 1);
         }
     }
     
 }
