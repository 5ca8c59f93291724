/*
 * Slides this UI object horizontally between local x of -71 and -370, hiding Button while it
 * moves. Each frame Update runs CanvasController, which steps toward the end chosen by direction
 * while active is set. On reaching that end, the object and Button snap to it, direction flips,
 * active clears and Button is shown again, so each call to SetActive gives one slide.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragChat : MonoBehaviour {
    public float speed;
    public GameObject Button;
    /// <summary>
    /// Set by SetActive and cleared at either end; while false, CanvasController leaves the object
    /// where it is.
    /// </summary>
    private bool active;

    /// <summary>
    /// Cached x, moved by speed times deltaTime. It is read back from the transform only in Start
    /// and at each end, so the slide overwrites any other change to x made during it.
    /// </summary>
    private float position;
    private Vector3 LimiteVector;
    /// <summary>
    /// "ON" moves x up toward -71 and "OFF" moves it down toward -370.
    /// </summary>
    private string direction = "ON";


    void Start()
    {
        position = transform.localPosition.x;
    }

    void Update()
    {
        CanvasController();
    }

    void From_Off_To_ON()
    {
        // The snap comes one frame after x passes -71. With speed 100 and 0.02 s frames, x steps
        // from -72 to -70, then snaps to -71 on the next frame.
        if (transform.localPosition.x > -71)
        {
            LimiteVector = new Vector3(-71, transform.localPosition.y, transform.localPosition.z);
            transform.localPosition = LimiteVector;
            Button.transform.localPosition = LimiteVector;
            direction = "OFF";
            active = false;
            Button.SetActive(true);
            position = transform.localPosition.x;
        }
        else
        {
            position += Time.deltaTime * speed;
            LimiteVector = new Vector3(position, transform.localPosition.y, transform.localPosition.z);
            transform.localPosition = LimiteVector;
        }


        // Pins y at 153.3 on every frame the object moves.
        if (transform.localPosition.y > 153.3f || transform.localPosition.y < 153.3f)
        {
            LimiteVector = new Vector3(transform.localPosition.x, 153.3f, transform.localPosition.z);
            transform.localPosition = LimiteVector;
        }
    }

    void From_ON_To_Off()
    {
        if (transform.localPosition.x < -370)
        {
            LimiteVector = new Vector3(-370, transform.localPosition.y, transform.localPosition.z);
            transform.localPosition = LimiteVector;
            Button.transform.localPosition = LimiteVector;
            direction = "ON";
            active = false;
            Button.SetActive(true);
            position = transform.localPosition.x;
        }
        else
        {
            position -= Time.deltaTime * speed;
            LimiteVector = new Vector3(position, transform.localPosition.y, transform.localPosition.z);
            transform.localPosition = LimiteVector;
        }

        if (transform.localPosition.y > 153.3f || transform.localPosition.y < 153.3f)
        {
            LimiteVector = new Vector3(transform.localPosition.x, 153.3f, transform.localPosition.z);
            transform.localPosition = LimiteVector;
        }
    }

    /// <summary>
    /// Public entry that starts one slide; Button stays hidden until an end is reached.
    /// </summary>
    public void SetActive()
    {
        active = true;
        Button.SetActive(false);
    }

    void CanvasController()
    {
        if (active)
        {
            if(direction != "OFF")
            {
                From_Off_To_ON();
            }
            else
            {
                From_ON_To_Off();
            }
        }
    }
}
