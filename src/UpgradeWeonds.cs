/*
 * Runs a per-car weapon upgrade panel whose state lives in EncryptedPlayerPrefs, under keys
 * prefixed with the current car's number. A repeating poll finds the scene's GrabGround and copies
 * its numero into numeroCar. It then rebuilds one text line per upgradeable stat of that car's
 * weapon components, renders the lines, records whether any stat is still below its cap, and shows
 * the next price. A coin purchase goes UpgradeNumberClick → UpgradeNow → Modification, which
 * raises each applicable stat by one step before the coins are taken. A separate gem purchase,
 * UpgradeMissile, sets the car's missile mode to 2, so the missile weapons then raise
 * MissilePrefab instead of Missile3.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeWeonds : MonoBehaviour
{
    /// <summary>
    /// Base upgrade price per car, indexed by numeroCar. Both price switches read
    /// prices[numeroCar], so the array needs an entry for every car number that can be selected, or
    /// those methods throw IndexOutOfRangeException.
    /// </summary>
    public int[] prices;

    private GrabGround car;
    private MenuScript menu;

    /// <summary>
    /// Copied from GrabGround.numero on each poll and used as the prefix of every per-car save key;
    /// car 3, for example, reads "3Shell". It is not cleared when no car is found, so methods that
    /// don't test car keep using the last number seen, or 0 before any car.
    /// </summary>
    private int numeroCar;

    public Text text; //list des améliorations en items disponibles 

    public Text priceText; //affichage des prix pour une amélioration

    public GameObject UpgradeMissileButton; //bouton d'amélioration des missiles (payé en gemmes)
    
    /// <summary>
    /// Rebuilt from scratch on each AffichageUpdgrade call. AffichageText renders it and
    /// UpgradeButtonSetActive counts its "MAX" entries, so it must be filled before either of them
    /// runs.
    /// </summary>
    List<string> WepondsName = new List<string>(); //auto explicatif

    private void Awake()
    {
        // Runs in Awake so the save store is set up before Start and before the first CheckUpdate
        // poll reads from it.
        EncryptedPlayerPrefs.IntialisationStart(); //initialisation de la sauvegarde securisée, indispessable au fonctionnement      
    }

    void Start()
    {
        menu = FindObjectOfType<MenuScript>(); //menu principal, necessaire pour ouvrir le shop

        // Hidden at startup and on each refresh. Only the UpgradeMissile == 1 branches in
        // AffichageUpdgrade turn it back on, once Missile3 has reached 50.
        UpgradeMissileButton.SetActive(false); //desactive le bouton d'amelioration des missiles

        // Polls at once and then every 0.38 seconds, so the panel follows car changes and
        // purchases without callers having to refresh it. The method is looked up by its string
        // name, so renaming CheckUpdate stops the updates.
        InvokeRepeating("CheckUpdate", 0, 0.38f); //mise à jour des boutons du panel d'amélioration
    }

    void CheckUpdate()
    {
        // Reassigned on every poll. When no GrabGround exists, car becomes null, Modification
        // returns early, and the panel keeps whatever it showed last until a car appears again.
        car = FindObjectOfType<GrabGround>(); //objet grabground de la scene importante
        if(car == null)
        { //si pas de voiture ne rien faire
            return;
        }

        numeroCar = car.numero;
        // Order matters: this call rebuilds WepondsName, which UpgradeButtonSetActive then scans
        // for "MAX".
        AffichageUpdgrade(); //affichage du text des armes amélioré en item 
        UpgradeButtonSetActive(); //affichage du bouton d'upgrade qui fonctionne
        UpgradeNumberClickText(); //affichage du prix de la prochaine amélioration
    }

    /// <summary>
    /// Applies one purchased step to the current car. For each weapon component that is present and
    /// unlocked (its "Validation" key is above 0) and whose stat is below its cap, the stat grows
    /// by a fixed step. Weapons share keys, and each branch rechecks the cap on the value an
    /// earlier branch wrote. For example, a car with MGRotate and RefellLancher at Shell 149 gets
    /// 150 from the first branch, and the second branch then adds nothing.
    /// </summary>
    public void Modification()//fonction des armes upgradable
    { //tout est regrouppé dans la fonction modif

        if (car == null)
        {
            return;
        }

        // The purchase counter that picks the price tier is bumped first and without any
        // condition, so it grows on every call even when no stat below changes.
        EncryptedPlayerPrefs.SetInt(numeroCar + "UpgradeClick", EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeClick") + 1);//determine le nombre d'amélioration faite sur une voiture

        // Shell rises by 1 per step, capped at 150. The test comes before the add, so 149 still
        // gains 1 and reaches 150, which the panel then shows as MAX.
        if (car.GetComponent<MGRotate>() != null &&  EncryptedPlayerPrefs.GetInt(numeroCar + "MGRotateValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") < 150)
        { //check si la voiture a une mgrotate && mgrotate est debloqué && mgrotate est inferieur a 150
            EncryptedPlayerPrefs.SetFloat(numeroCar + "Shell", EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") + 1);//ajoute un point de damage
        }

        // The stat raised for the bomb launcher depends on the components of its bombe prefab. A
        // prefab with both BombeDamage and BombeCount raises both keys by 10.
        if (car.GetComponent<BombeLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "BombeLancherValidation") > 0)
        {
            if (car.GetComponent<BombeLancher>().bombe.GetComponent<BombeDamage>() != null && EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeDamage") < 150)
            {
                EncryptedPlayerPrefs.SetFloat(numeroCar + "BombeDamage", EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeDamage") + 10);
            }

            if (car.GetComponent<BombeLancher>().bombe.GetComponent<BombeCount>() != null && EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeCount") < 150)
            {
                EncryptedPlayerPrefs.SetFloat(numeroCar + "BombeCount", EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeCount") + 10);
            }
        }

        // "Damage" rises by 5 per step, capped at 50. From 0 it takes ten steps (0→5→…→45→50),
        // after which the display shows MAX.
        if (car.GetComponent<tower>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "towerValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "Damage") < 50)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "Damage", EncryptedPlayerPrefs.GetFloat(numeroCar + "Damage") + 5);
        }

        if (car.GetComponent<MachineBombLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "MachineBombLancherValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "BHit") < 150)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "BHit", EncryptedPlayerPrefs.GetFloat(numeroCar + "BHit") + 10);
        }

        // TwinMachinGun writes the same "Missile3" key as the missile launchers, so their levels
        // rise together.
        if (car.GetComponent<TwinMachinGun>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "TwinMachinGunValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "Missile3", EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") + 5);
        }

        // TwinBomb shares "BombeCount" with a BombeLancher whose bombe carries BombeCount, so a
        // car with both gains up to 20 in one purchase.
        if (car.GetComponent<TwinBomb>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "TwinBombValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeCount") < 150)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "BombeCount", EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeCount") + 10);
        }

        // Both timers grow by 1, but only InvisibleTime is tested against the cap of 10.
        // InvisibleSaveTime simply follows it step for step.
        if (car.GetComponent<Invisible>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "InvisibleValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "InvisibleTime") < 10)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "InvisibleTime", EncryptedPlayerPrefs.GetFloat(numeroCar + "InvisibleTime") + 1);
            EncryptedPlayerPrefs.SetFloat(numeroCar + "InvisibleSaveTime", EncryptedPlayerPrefs.GetFloat(numeroCar + "InvisibleSaveTime") + 1);
        }

        // ShellLancher raises the same "BombeDamage" key as BombeLancher's damage branch.
        if (car.GetComponent<ShellLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "ShellLancherValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeDamage") < 150)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "BombeDamage", EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeDamage") + 10);
        }

        // ShieldDamage rises by 10 per step, capped at 100.
        if (car.GetComponent<shield>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "ShieldValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "ShieldDamage") < 100)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "ShieldDamage", EncryptedPlayerPrefs.GetFloat(numeroCar + "ShieldDamage") + 10);
        }

        // RefellLancher adds to the same "Shell" key as MGRotate, mazer and MachinGunLancher.
        if (car.GetComponent<RefellLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "RefellLancherValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") < 150)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "Shell", EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") + 1);
        }

        // mazer's upgrade is chosen by its BulletPrefab components: ShellExplosion raises Shell,
        // Missile3 raises Missile3, and a prefab with both raises both.
        if (car.GetComponent<mazer>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "mazerValidation") > 0)
        {
            if (car.GetComponent<mazer>().BulletPrefab.GetComponent<ShellExplosion>() != null && EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") < 150)
            {
                EncryptedPlayerPrefs.SetFloat(numeroCar + "Shell", EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") + 1);
            }

            if (car.GetComponent<mazer>().BulletPrefab.GetComponent<Missile3>()!= null && EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
            {
                EncryptedPlayerPrefs.SetFloat(numeroCar + "Missile3", EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") + 5);
            }
        }

        // Thunder raises the same "Damage" key as tower, with the same step of 5 and cap of 50.
        if (car.GetComponent<Thunder>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "ThunderValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "Damage") < 50)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "Damage", EncryptedPlayerPrefs.GetFloat(numeroCar + "Damage") + 5);
        }

        // MissilePrefab rises by 5 per step, capped at 60; for example 55 → 60, and after that
        // there are no more gains.
        if (car.GetComponent<Missile2Lancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "Missile2LancherValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "MissilePrefab", EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") + 5);
        }

        // For missile weapons the per-car "UpgradeMissile" value picks the track: 1 raises only
        // Missile3, 2 raises only MissilePrefab, and any other value falls back to the components
        // on the launched prefab.
        if (car.GetComponent<MissileLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "MissileLancherValidation") > 0)
        {
            // Becomes true once mode 1 or 2 has handled the step, so the prefab-based fallback
            // below is skipped.
            bool other = false;
            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 1)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "Missile3", EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") + 5);
                }
                else if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") >= 50)
                {
                    // In mode 1 with Missile3 already at its cap, nothing is raised and only a log
                    // line is written. The fallback is still skipped, because other becomes true.
                    Debug.Log("UpgradeMissile into MissilePrefab");
                }
                other = true;
            }
            // Mode 2 is the value UpgradeMissile writes after the gem purchase.
            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 2)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "MissilePrefab", EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") + 5);//increase value
                }
                other = true;
            }
            // Fallback when the mode is neither 1 nor 2: the missile prefab's components decide. A
            // prefab with both Missile3 and MissilePrefab raises both keys.
            if (other == false)
            {
                if (car.GetComponent<MissileLancher>().missile.gameObject.GetComponent<Missile3>() != null && EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "Missile3", EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") + 5);
                }

                if (car.GetComponent<MissileLancher>().missile.gameObject.GetComponent<MissilePrefab>() != null && EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "MissilePrefab", EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") + 5);
                }
            }
        }

        // Same three-way mode choice as MissileLancher, applied to the BulletPrefab.
        if (car.GetComponent<MachinGunLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "MachinGunLancherValidation") > 0)
        {
            bool other = false;
            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 1)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "Missile3", EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") + 5);
                }
                else if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") >= 50)
                {
                    Debug.Log("UpgradeMissile into MissilePrefab");
                }
                other = true;
            }
            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 2)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "MissilePrefab", EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") + 5);
                }
                other = true;
            }

            if (other == false)
            {
                if (car.GetComponent<MachinGunLancher>().BulletPrefab.gameObject.GetComponent<Missile3>() != null && EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "Missile3", EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") + 5);
                }

                if (car.GetComponent<MachinGunLancher>().BulletPrefab.gameObject.GetComponent<MissilePrefab>() != null && EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "MissilePrefab", EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") + 5);
                }
            }


            // This sits outside the mode logic, so a ShellExplosion bullet raises Shell whatever
            // UpgradeMissile holds.
            if (car.GetComponent<MachinGunLancher>().BulletPrefab.gameObject.GetComponent<ShellExplosion>() != null && EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") < 150)
            {
                EncryptedPlayerPrefs.SetFloat(numeroCar + "Shell", EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") + 1);
            }
        }

        // BackInTimeRecord rises by 1 per step, up to 10.
        if(car.GetComponent<BackInTime>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "BackInTimeValidation") > 0 && EncryptedPlayerPrefs.GetFloat(numeroCar + "BackInTimeRecord") < 10)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "BackInTimeRecord", EncryptedPlayerPrefs.GetFloat(numeroCar + "BackInTimeRecord") + 1);
        }

        // Same mode choice again, for TwinMissile's missile prefab. A car carrying several missile
        // weapons gets one +5 per weapon on the shared key within a single call, with each branch
        // rechecking the cap.
        if (car.GetComponent<TwinMissile>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "TwinMissileValidation") > 0)
        {
            bool other = false;
            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 1)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "Missile3", EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") + 5);
                }
                else if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") >= 50)
                {
                    Debug.Log("UpgradeMissile into MissilePrefab");
                }
                other = true;
            }
            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 2)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "MissilePrefab", EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") + 5);
                }
                other = true;
            }

            if (other == false)
            {
                if (car.GetComponent<TwinMissile>().missile.gameObject.GetComponent<Missile3>() != null && EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "Missile3", EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") + 5);
                }

                if (car.GetComponent<TwinMissile>().missile.gameObject.GetComponent<MissilePrefab>() != null && EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                {
                    EncryptedPlayerPrefs.SetFloat(numeroCar + "MissilePrefab", EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") + 5);
                }
            }
        }

        // TankSmash is the one upgrade here with no Validation key test: having the component is
        // enough. It rises by 10 per step, capped at 100.
        if (car.GetComponent<TankSmash>() != null && EncryptedPlayerPrefs.GetFloat(numeroCar + "TankSmashDamage") < 100)
        {
            EncryptedPlayerPrefs.SetFloat(numeroCar + "TankSmashDamage", EncryptedPlayerPrefs.GetFloat(numeroCar + "TankSmashDamage") + 10);
        }
    }

    /// <summary>
    /// Builds one line per upgradeable stat of the current car, using the same weapon order, keys
    /// and caps as Modification. A line shows the current value while it is below the cap and "MAX"
    /// otherwise. It also decides whether the missile upgrade button is visible, then renders the
    /// list.
    /// </summary>
    public void AffichageUpdgrade()//affichage pour list d'item dans le panel d'amelioration des armes
    {
        WepondsName.Clear();//vider la liste des noms d'armes amélioré
        // Hidden on every rebuild. Only the mode 1 branches that find Missile3 at its cap turn it
        // back on, so it cannot stay visible once the mode has changed to 2.
        UpgradeMissileButton.SetActive(false);
        // Returning here skips AffichageText, so the text field keeps its last content.
        if (car == null)//si pas de voiture
        {
            return;//ne rien faire
        }

        // Like Modification, the display checks the "Validation" keys, so a locked weapon gets no
        // line and cannot keep the upgrade button on.
        if (car.GetComponent<MGRotate>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "MGRotateValidation") > 0)//Si les composant MGRotate existe
        {
            // Below 150 the raw float is shown, for example "Machine Gun : 42"; at 150 or more the
            // line reads "Machine Gun : MAX".
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") < 150)//si le damage de la tourelle est inferieur a 150
                WepondsName.Add("Machine Gun : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell"));//ajoute a la liste WepondsName ce contenu
            else//sinon
                WepondsName.Add("Machine Gun : MAX");//ajout de MAX a la liste
        }

        if (car.GetComponent<BombeLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "BombeLancherValidation") > 0)//idem
        {
            // Adds one line per matching component on the bombe prefab, so this weapon can
            // contribute zero, one or two lines.
            if (car.GetComponent<BombeLancher>().bombe.GetComponent<BombeDamage>() != null)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeDamage") < 150)
                    WepondsName.Add("Bombe Launcher : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeDamage"));
                else
                    WepondsName.Add("Bombe Launcher : MAX");
            }

            if (car.GetComponent<BombeLancher>().bombe.GetComponent<BombeCount>() != null)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeCount") < 150)
                    WepondsName.Add("Bombe Count Lancher : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeCount"));
                else
                    WepondsName.Add("Bombe Count Lancher : MAX");
            }

        }

        if (car.GetComponent<tower>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "towerValidation") > 0)//idem
        {
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Damage") < 50)
                WepondsName.Add("Laser Gun : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Damage"));
            else
                WepondsName.Add("Laser Gun : MAX");
        }

        if (car.GetComponent<MachineBombLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "MachineBombLancherValidation") > 0)//idem
        {
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "BHit") < 150)
                WepondsName.Add("Machine Bombe Launcher : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "BHit"));
            else
                WepondsName.Add("Machine Bombe Launcher : MAX");
        }

        if (car.GetComponent<TwinMachinGun>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "TwinMachinGunValidation") > 0)//idem
        {
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                WepondsName.Add("Twin Machine Gun : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3"));
            else
                WepondsName.Add("Twin Machine Gun : MAX");
        }

        if (car.GetComponent<TwinBomb>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "TwinBombValidation") > 0)//idem
        {
            // Shows the shared BombeCount, so this value also moves with BombeLancher purchases.
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeCount") < 150)
                WepondsName.Add("Twin Bombe Launcher : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeCount"));
            else
                WepondsName.Add("Twin Bombe Launcher : MAX");
        }

        if (car.GetComponent<Invisible>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "InvisibleValidation") > 0)//idem
        {
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "InvisibleTime") < 10)
                WepondsName.Add("Invisible Time : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "InvisibleTime"));
            else
                WepondsName.Add("Invisible Time : MAX");
        }

        if (car.GetComponent<ShellLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "ShellLancherValidation") > 0)//idem
        {
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeDamage") < 150)
                WepondsName.Add("Mines Launcher : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "BombeDamage"));
            else
                WepondsName.Add("Mines Launcher : MAX");
        }

        if (car.GetComponent<shield>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "ShieldValidation") > 0)//idem
        {
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "ShieldDamage") < 100)
                WepondsName.Add("Shield : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "ShieldDamage"));
            else
                WepondsName.Add("Shield : MAX");
        }


        if (car.GetComponent<RefellLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "RefellLancherValidation") > 0)//idem
        {
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") < 150)
                WepondsName.Add("Rafael : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell"));
            else
                WepondsName.Add("Rafael : MAX");
        }

        // mazer reuses the "Machine Gun" and "Missile Launcher" labels of other weapons, so the
        // same label can appear twice with the same shared value.
        if (car.GetComponent<mazer>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "mazerValidation") > 0)//idem
        {
            if (car.GetComponent<mazer>().BulletPrefab.GetComponent<ShellExplosion>() != null)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") < 150)
                    WepondsName.Add("Machine Gun : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell"));
                else
                    WepondsName.Add("Machine Gun : MAX");
            }

            if (car.GetComponent<mazer>().BulletPrefab.GetComponent<Missile3>()!= null)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                    WepondsName.Add("Missile Launcher : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3"));
                else
                    WepondsName.Add("Missile Launcher : MAX");
            }
        }

        if (car.GetComponent<Thunder>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "ThunderValidation") > 0)//idem
        {
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Damage") < 50)
                WepondsName.Add("Thunder : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Damage"));
            else
                WepondsName.Add("Thunder : MAX");
        }

        if (car.GetComponent<Missile2Lancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "Missile2LancherValidation") > 0)//idem
        {
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                WepondsName.Add("Missile Launcher ( Ai Missile ) : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab"));
            else
                WepondsName.Add("Missile Launcher ( Ai Missile ) : MAX");
        }

        // Mirrors the mode choice in Modification, so each line shows the key the next purchase
        // will raise.
        if (car.GetComponent<MissileLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "MissileLancherValidation") > 0)//idem
        {
            bool other = false;
            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 1)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                    WepondsName.Add("MissileLancher Upgrade Missile3 : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3"));
                else
                {
                    WepondsName.Add("MissileLancher Upgrade Missile3 : MAX");
                    // Shown here and in the matching MachinGunLancher and TwinMissile branches.
                    // Mode 1 with Missile3 at 50 or more is the state in which the gem upgrade to
                    // mode 2 is offered.
                    UpgradeMissileButton.SetActive(true);//active le bouton des missile si missile 3 est au max
                }
                other = true;
            }
            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 2)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                    WepondsName.Add("MissileLancher Upgrade Ai Missile : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab"));
                else
                {
                    WepondsName.Add("MissileLancher Upgrade Ai Missile : MAX");
                }
                other = true;
            }

            if (other == false)
            {
                if (car.GetComponent<MissileLancher>().missile.gameObject.GetComponent<Missile3>() != null)
                {
                    if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                        WepondsName.Add("Missile Launcher : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3"));
                    else
                        WepondsName.Add("Missile Launcher : MAX");
                }

                if (car.GetComponent<MissileLancher>().missile.gameObject.GetComponent<MissilePrefab>()!= null)
                {
                    if (EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                        WepondsName.Add("Missile Launcher ( Ai Missile ) : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab"));
                    else
                        WepondsName.Add("Missile Launcher ( Ai Missile ) : MAX");
                }
            }
        }

        // Unlike Modification, this adds the ShellExplosion line before the mode lines. The other
        // flag still keeps the prefab fallback from repeating a mode line.
        if (car.GetComponent<MachinGunLancher>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "MachinGunLancherValidation") > 0)//idem
        {
            bool other = false;
            if (car.GetComponent<MachinGunLancher>().BulletPrefab.gameObject.GetComponent<ShellExplosion>() != null)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell") < 150)
                    WepondsName.Add("Machine Gun Launcher: " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Shell"));
                else
                    WepondsName.Add("Machine Gun Launcher: MAX");
            }

            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 1)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                    WepondsName.Add("MachinGunLancher upgrade Missile : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3"));
                else
                {
                    WepondsName.Add("MachinGunLancher upgrade Missile : MAX");
                    UpgradeMissileButton.SetActive(true);//bouton d'upgrade missile 3 actif
                }
                other = true;
            }
            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 2)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                    WepondsName.Add("MachinGunLancher upgrade Ai Missile : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab"));
                else
                {
                    WepondsName.Add("MachinGunLancher upgrade Ai Missile : MAX");
                }
                other = true;
            }

            if (other == false)
            {
                if (car.GetComponent<MachinGunLancher>().BulletPrefab.gameObject.GetComponent<Missile3>() != null)
                {
                    if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                        WepondsName.Add("Missile Gun Launcher : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3"));
                    else
                        WepondsName.Add("Missile Gun Launcher : MAX");
                }

                if (car.GetComponent<MachinGunLancher>().BulletPrefab.gameObject.GetComponent<MissilePrefab>() != null)
                {
                    if (EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                        WepondsName.Add("Missile Gun Launcher ( Ai Missile )  : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab"));
                    else
                        WepondsName.Add("Missile Gun Launcher ( Ai Missile )  : MAX");
                }
            }

        }

        // Shows the record value while it is below 10, then MAX.
        if (car.GetComponent<BackInTime>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "BackInTimeValidation") > 0)
        {
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "BackInTimeRecord") < 10)
                WepondsName.Add("Rewind Time : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "BackInTimeRecord"));
            else
                WepondsName.Add("Rewind Time : MAX");
        }

        if (car.GetComponent<TwinMissile>() != null && EncryptedPlayerPrefs.GetInt(numeroCar + "TwinMissileValidation") > 0)
        {
            bool other = false;
            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 1)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                    WepondsName.Add("Twin Missile upgrade Missile : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3"));
                else
                {
                    WepondsName.Add("Twin Missile upgrade Missile : MAX");
                    UpgradeMissileButton.SetActive(true);
                }
                other = true;
            }
            if (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeMissile") == 2)
            {
                if (EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                    WepondsName.Add("TwinMissile upgrade Ai Missile : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab"));
                else
                {
                    WepondsName.Add("TwinMissile upgrade Ai Missile : MAX");
                }
                other = true;
            }

            if (other == false)
            {
                if (car.GetComponent<TwinMissile>().missile.gameObject.GetComponent<Missile3>() != null)
                {
                    if (EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3") < 50)
                        WepondsName.Add("Twin Missile Gun : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "Missile3"));
                    else
                        WepondsName.Add("Twin Missile Gun : MAX");
                }

                if (car.GetComponent<TwinMissile>().missile.gameObject.GetComponent<MissilePrefab>()!= null)
                {
                    if (EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab") < 60)
                        WepondsName.Add("Twin Missile Gun ( Ai Missile ) : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "MissilePrefab"));
                    else
                        WepondsName.Add("Twin Missile Gun ( Ai Missile ) : MAX");
                }
            }
        }

        // No Validation test, matching the TankSmash branch in Modification.
        if (car.GetComponent<TankSmash>() != null)
        {
            if (EncryptedPlayerPrefs.GetFloat(numeroCar + "TankSmashDamage") < 100)
                WepondsName.Add("Tank Smash : " + EncryptedPlayerPrefs.GetFloat(numeroCar + "TankSmashDamage"));
            else
                WepondsName.Add("Tank Smash : MAX");
        }

        // Rendering comes last, so the text reflects the whole rebuilt list.
        AffichageText();//enfin ont affiche les noms des armes amélioré en utilisant ont liste "WepondsName"
    }

    /// <summary>
    /// Concatenates every entry into the UI Text with a newline after each one, the last included.
    /// </summary>
    public void AffichageText()//affichage du text des armes amélioré 
    {

        text.text = string.Empty; //vider le text
        int higherNumber = WepondsName.Count; //nombre d'item dans la liste WepondsName
        for (int I = 0; I < higherNumber; I++)//parcours de la liste
        {
            // The entry is rewritten in place with a red rich-text tag. "MAX" stays inside the
            // tag, so UpgradeButtonSetActive's Contains check still counts the entry after this
            // runs.
            if (WepondsName[I].Contains("MAX"))
                WepondsName[I] = WepondsName[I].Replace("MAX", "<color=red>MAX</color>"); //format du text des armes UTILISE proprement aux textUI
            text.text += WepondsName[I] + "\n";   //ajout de retour ligne entre les item
        }
    }

    /// <summary>
    /// Saves "true" under the "UpgradeButton" key, which has no car prefix, when at least one line
    /// is below its cap, and "false" otherwise. For example, "Shield : 30" and "Tank Smash : MAX"
    /// give 1 of 2 at max, so "true". An empty list gives 0 == 0, so "false".
    /// </summary>
    public void UpgradeButtonSetActive()//fonction d'activation du bouton d'upgrade
    {
        int isMaximum = 0;
        int number = WepondsName.Count;//nombre d'item dans la liste de noms des armes amélioré
        for (int I = 0; I < number; I++)//parcours de la liste
        {
            if (WepondsName[I].Contains("MAX"))//si ont trouve le mot MAX dans n'importe quelle arme
                isMaximum = isMaximum + 1;//ont incremente isMaximum de 1
        }
        if (isMaximum != number)//si le nombre d'item max est différent de number
            EncryptedPlayerPrefs.SetString("UpgradeButton", "true");//activer le bouton
        else
            EncryptedPlayerPrefs.SetString("UpgradeButton", "false");//sinon desactivé
    }

    /// <summary>
    /// Gem purchase that switches the current car to missile mode 2 for 5 gems. With fewer gems,
    /// for example 3 (3 - 5 = -2 &lt; 0), the shop opens and nothing changes.
    /// </summary>
    public void UpgradeMissile()//fonction d'upgrade des missiles
    {
        if (EncryptedPlayerPrefs.GetInt("gems") - 5 >= 0)//si ont a assez de  5 gemmes
        {
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") - 5);//retire 5 gemmes au joueur
            // Writes mode 2 for numeroCar. From the next Modification call on, the missile weapons
            // raise MissilePrefab and the panel shows the Ai Missile lines.
            EncryptedPlayerPrefs.SetInt(numeroCar + "UpgradeMissile", 2);//defini l'id de l'amélioration des missiles à 2
            // Hidden at once. Later polls keep it hidden, because only mode 1 turns it back on.
            UpgradeMissileButton.SetActive(false);//desactiver le bouton d'upgrade des missiles une fois fait
        }
        else//sinon
            menu.ShopCanvasActive(true); //ouvre le shop
    }

    /// <summary>
    /// The price grows with the number of purchases already made on this car: base, +25, +50, +95,
    /// +300, and then +700 from the sixth purchase on. For example, a base of 100 with three prior
    /// purchases hits case 3 and costs 195.
    /// </summary>
    public void UpgradeNumberClick() //En fonction du nombre d'upgrade actuel, achète l'amélioration au prix correspondant
    {
        switch(EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeClick")) //permet de connaitre le nombre d'amélioration de la voiture
        {
            case 0: //num=0
                UpgradeNow(prices[numeroCar]); //prix par défaut, le prix de amélioration change en fonction du nombre d'amélioration
                break;
            case 1: //num=1
                UpgradeNow(prices[numeroCar] + 25);
                break;
            case 2: //num=2
                UpgradeNow(prices[numeroCar] + 50);
                break;
            case 3: //num=3
                UpgradeNow(prices[numeroCar] + 95);
                break;
            case 4: //num=4
                UpgradeNow(prices[numeroCar] + 300);
                break;
            default: //num>=5
                UpgradeNow(prices[numeroCar] + 700);
                break; 
        }
    }

    /// <summary>
    /// Must use the same tier table as UpgradeNumberClick, or the shown price would differ from the
    /// amount charged. It reads the counter on each poll, so the label updates after Modification
    /// bumps it.
    /// </summary>
    public void UpgradeNumberClickText() //Affichage du prix de l'amélioration sur le bouton d'amélioration des armes, première instance recupere le nombre d'amélioration dejà fait
    {
        int Prices = 0;
        switch (EncryptedPlayerPrefs.GetInt(numeroCar + "UpgradeClick"))
        {
            case 0:
                Prices = prices[numeroCar];
                break;
            case 1:
                Prices = prices[numeroCar] + 25;
                break;
            case 2:
                Prices = prices[numeroCar] + 50;
                break;
            case 3:
                Prices = prices[numeroCar] + 95;
                break;
            case 4:
                Prices = prices[numeroCar] + 300;
                break;
            default:
                Prices = prices[numeroCar] + 700;
                break;
        }
        // Concatenating with string.Empty turns the int into its text, for example 195 → "195".
        priceText.text = string.Empty + Prices; //affiche le prix de amélioration
    }

    /// <summary>
    /// Charges price in coins and applies one upgrade step. Modification runs before the coins are
    /// taken, so its UpgradeClick increment happens first, and the deduction then re-reads the coin
    /// count.
    /// </summary>
    private void UpgradeNow(int price)
    {
        // Spending down to exactly 0 is allowed: 195 coins cover a price of 195. With too few, for
        // example 150 against 195, nothing is applied or charged and the shop opens.
        if (EncryptedPlayerPrefs.GetInt("coins") - price >= 0) //si ont a assez d'argent pour voir son achat validé
        {
            Modification();//ont applique les amélioration 
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") - price);//ont retire de l'argent en fonction du tarif
        }
        else //si nan
            menu.ShopCanvasActive(true); //ouvre le shop
    }
}
