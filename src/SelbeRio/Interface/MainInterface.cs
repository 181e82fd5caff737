using UnityEngine;

namespace SelbeRio.Interface
{
    /// <summary>
    /// The main menu; shows the demo box for the chapters that this version does not open.
    /// </summary>
    public class MainInterface : MonoBehaviour
    {
        public GameObject demoBox;

        public void showDemoBox()
        {
            demoBox.SetActive(true);
        }
    }
}
