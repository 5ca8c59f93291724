/*
 * A limited-use rewind ability for the local tank. It samples position, rotation and health on a
 * fixed-step timer into a list, newest first. Holding the named button spends a charge and sends a
 * Command, whose ClientRpc turns the body red and makes the Rigidbody kinematic on every client.
 * While rewinding, the local player's FixedUpdate replays one sample per step, newest to oldest.
 * Releasing the button or running out of samples ends the rewind. Charges and the recording length
 * are kept in EncryptedPlayerPrefs under keys prefixed with numero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// One recorded sample of the tank's state, replayed by Rewind.
/// </summary>
public class PointInTime
{
    public Vector3 position;
    public Quaternion rotation;
    public float health;

    public PointInTime(Vector3 _position, Quaternion _rotation, float _health)
    {
        position = _position;
        rotation = _rotation;
        health = _health;
    }
}
public class BackInTime : NetworkBehaviour {

    public int numero;

    /// <summary>
    /// Seconds of history to keep; copied to prefs only when the validation flag is first set.
    /// </summary>
    public float recordTime = 5f;

    private bool isRewinding;

    /// <summary>
    /// Index 0 holds the newest sample and the last index the oldest.
    /// </summary>
    List<PointInTime> pointsInTime = new List<PointInTime>();

    public int hitNumber;

    public string ButtonName;

    public Transform Body;
    Material mat;
    Color col;

    GameObject button;

    void Awake()
    {
        EncryptedPlayerPrefs.IntialisationStart();
    }

    // Use this for initialization
    void Start () {
        if (!NetworkServer.active)
        {
            ValidationPrefs();
        }

        if (!isLocalPlayer)
        {
            return;
        }

        ValidationPrefs();
        mat = Body.GetComponent<Renderer>().material;
        // The original body colour is captured here to be restored when the rewind stops.
        col = mat.color;
        Init();
        InvokeRepeating("RefreshImage", 0, 1);
        // Sampling runs on a timer at the physics step rather than inside FixedUpdate, starting
        // after 0.5 s.
        InvokeRepeating("RecordSomeTime", 0.5f, Time.fixedDeltaTime);
    }
	
	// Update is called once per frame
	void Update () {
        if (!isLocalPlayer)
        {
            return;
        }

        if (CrossPlatformInputManager.GetButtonDown(ButtonName))
        {
            if (EncryptedPlayerPrefs.GetInt(numero + "BackInTimeValidation") != 0)
            {
                if (EncryptedPlayerPrefs.GetInt(numero + "BackInTimeCount") > 0)
                {
                    CmdStartBackInTime();
                    EncryptedPlayerPrefs.SetInt(numero + "BackInTimeCount", EncryptedPlayerPrefs.GetInt(numero + "BackInTimeCount") - 1);
                }
            }
        }

        // Release always sends a stop whenever the stored count is non-negative, even if the press
        // spent no charge.
        if (CrossPlatformInputManager.GetButtonUp(ButtonName))
        {
            if (EncryptedPlayerPrefs.GetInt(numero + "BackInTimeCount") >= 0)
            {
                CmdStopBackInTime();
            }
        }

    }

    private void FixedUpdate()
    {
        if (!isLocalPlayer)
        {
            return;
        }

        // Only the owner moves its transform; other clients get the colour and kinematic changes
        // through the RPCs.
        if (isRewinding)
        {
            Rewind();
        }
    }

    void RecordSomeTime()
    {
        // Skips sampling while rewinding, so replayed positions are not recorded again.
        if (!isRewinding)
        {
            Record();
        }
    }

    [Command]
    public void CmdStartBackInTime()
    {
        RpcStartBackInTime();
    }

    [Command]
    public void CmdStopBackInTime()
    {
        RpcStopBackInTime();
    }


    [ClientRpc]
    void RpcStartBackInTime()
    {
        Body.GetComponent<Renderer>().material.color = Color.red;
        StartRewind();
    }

    [ClientRpc]
    void RpcStopBackInTime()
    {
        Body.GetComponent<Renderer>().material.color = col;
        StopRewind();
    }

    void Rewind()
    {
        int count = pointsInTime.Count;
        if (count > 0)
        {
            // Takes the newest sample and removes it, so each physics step moves one sample
            // further back in time.
            PointInTime tempo = pointsInTime[0];
            transform.position = tempo.position;
            transform.rotation = tempo.rotation;
            transform.GetComponent<TankHealth>().m_CurrentHealth = tempo.health;
            pointsInTime.RemoveAt(0);
        }
        else
        {
            // History is exhausted, so the rewind ends even while the button is still held.
            StopRewind();
        }
    }

    void Record()
    {
        int count = pointsInTime.Count;
        // The cap is recordTime divided by the step, for example 5 s / 0.02 = 250. The oldest
        // sample is dropped only when the count is over 250, so the list peaks at 251 entries.
        if (count > Mathf.Round(EncryptedPlayerPrefs.GetFloat(numero + "BackInTimeRecord") / Time.fixedDeltaTime))
        {
            pointsInTime.RemoveAt(count - 1);
        }

        pointsInTime.Insert(0, new PointInTime(transform.position, transform.rotation, transform.GetComponent<TankHealth>().m_CurrentHealth));
    }

    public void StartRewind()
    {
        isRewinding = true;
        // Making the body kinematic stops physics from fighting the positions being set directly.
        GetComponent<Rigidbody>().isKinematic = true;
    }

    public void StopRewind()
    {
        isRewinding = false;
        GetComponent<Rigidbody>().isKinematic = false;
    }

    public void ValidationPrefs()
    {
        // The first call loads hitNumber charges and the recording length; later calls keep the
        // stored values.
        if (EncryptedPlayerPrefs.GetInt(numero + "BackInTimeValidation") == 0)
        {
            EncryptedPlayerPrefs.SetInt(numero + "BackInTimeValidation", 1);
            EncryptedPlayerPrefs.SetInt(numero + "BackInTimeCount", hitNumber);
            EncryptedPlayerPrefs.SetFloat(numero + "BackInTimeRecord", recordTime);
        }
    }

    void Init()
    {
        ButtonHandler[] buttons = FindObjectsOfType(typeof(ButtonHandler)) as ButtonHandler[];
        int numButtons = buttons.Length;

        for (int j = 0; j < numButtons; j++)
        {
            // If several handlers share the name, the last one found wins.
            if (buttons[j].Name == ButtonName)
            {
                button = buttons[j].gameObject;
            }
        }
    }

    void RefreshImage()
    {
        if (button == null || !isLocalPlayer)
        {
            return;
        }

        Color32 im = button.GetComponent<Image>().color;
        // Alpha 255 while charges remain, otherwise 150.
        if (EncryptedPlayerPrefs.GetInt(numero + "BackInTimeCount") > 0)
        {
            im.a = 255;
        }
        else
        {
            im.a = 150;
        }
        button.GetComponent<Image>().color = im;
    }
}
