using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Paints the car's body renderers with the colour picked for it in the garage (ColorMenu). pMat
/// indexes Materials (a chosen colour), Xmat indexes Defaults (a reset to a default colour); -1 is
/// none, leaving the prefab's own material. The chosen colour is painted last, so it wins.
/// </summary>
public class ColorApply : NetworkBehaviour
{
    public int numero;                               // Car number: ColorMenu.ConvertClickToGrabGround for this car.
    public Material[] Materials;
    public Material[] Defaults;
    public Renderer[] Bodys;

    [SyncVar(hook = "OnChangeColor")]
    public int pMat = -1;
    [SyncVar(hook = "OnChangeDefaultColor")]
    public int Xmat = -1;

    void Start()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        // ColorMenu leaves "<n>ApplyColor" "Yes" with the chosen index in "<n>MColor", or "No" with
        // the default index. A reset of a single-default car keeps "Yes" but sets "<n>ResetColor".
        string apply = PlayerPrefs.GetString(numero + "ApplyColor");
        int color = PlayerPrefs.GetInt(numero + "MColor");
        bool chosen = apply == "Yes" && PlayerPrefs.GetString(numero + "ResetColor") != "Yes";
        CmdSetColor(chosen ? color : -1, apply == "No" ? color : -1);
    }

    [Command]
    void CmdSetColor(int color, int defaultColor)
    {
        NetworkXmat = defaultColor;
        NetworkpMat = color;
    }

    public void OnChangeColor(int x)
    {
        NetworkpMat = x;
        if (x >= 0 && x < Materials.Length)
            Paint(Materials[x]);
    }

    public void OnChangeDefaultColor(int x)
    {
        NetworkXmat = x;
        if (x >= 0 && x < Defaults.Length)
            Paint(Defaults[x]);
    }

    // Slot rules of ColorMenu.SelectBodys: car 7 (click 6) every slot, cars 15 and 16 (clicks 13
    // and 14) slot 1, any other car its first material.
    void Paint(Material d)
    {
        foreach (Renderer r in Bodys)
        {
            Material[] mt = r.materials;
            if (numero == 7)
            {
                for (int i = 0; i < mt.Length; i++)
                    mt[i] = d;
                r.materials = mt;
            }
            else if (numero == 15 || numero == 16)
            {
                mt[1] = d;
                r.materials = mt;
            }
            else
                r.material = d;
        }
    }

    public int NetworkpMat
    {
        get { return pMat; }
        set
        {
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                OnChangeColor(value);
                syncVarHookGuard = false;
            }
            SetSyncVar<int>(value, ref pMat, 1u);
        }
    }

    public int NetworkXmat
    {
        get { return Xmat; }
        set
        {
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                OnChangeDefaultColor(value);
                syncVarHookGuard = false;
            }
            SetSyncVar<int>(value, ref Xmat, 2u);
        }
    }
}
