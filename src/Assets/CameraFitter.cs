using UnityEngine;

public class CameraFitter : MonoBehaviour
{
    private float orthographic = 9.6f;    //окно по оси y камеры (при соотношении 16:10)
    private float initialRatio = 0.56f;       //отношение ширины экрана к высоте
    private float factRatio;            //соотношение сторон рабочего стола/экрана телефона
    private Camera camera;
    float sw;   //длина экрана
    float sh;   //высота экрана

    // Start is called before the first frame update
    void Start()
    {
        sw = Screen.width;
        sh = Screen.height;
        factRatio = sw/sh;
        camera = GetComponent<Camera>();
        // Size shrinks as the screen widens: at 1080x1920 (ratio 0.5625) it is 9.6*0.56/0.5625 ≈
        // 9.56.
        camera.orthographicSize = orthographic * initialRatio/factRatio;
            }

   
}
