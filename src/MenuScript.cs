using UnityEngine;

public class MenuScript : MonoBehaviour
{
    public GameObject ShopCanvas;

    // Opened by the garage scripts when gems or coins are short.
    public void ShopCanvasActive(bool x)
    {
        ShopCanvas.SetActive(x);
    }
}
