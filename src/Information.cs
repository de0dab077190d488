/*
 * Shows a panel for one selected map object with its small icon and a health bar. Harvesters,
 * player-owned windtraps and objects with a building also get a second progress bar. Bars are
 * scaled along x against the health bar's starting width, read in Start, so the prefab width
 * stands for 100 percent. While the panel is visible, Update calls Show again every frame to
 * follow the target's live values.
 */
using UnityEngine;

public class Information : MonoBehaviour {
    public static Information instance;

    public GameObject go_information;
    public GameObject go_progress;
    public tk2dSprite sprite;
    public tk2dSprite healthBar;
    public tk2dSprite progressBar;

    private IActionObject targerObject;

    /// <summary>
    /// Full-width x scale; a bar at 40 percent gets 0.4 times this value.
    /// </summary>
    private float xScale100percents;


    private void Awake()
    {
        instance = this;
    }

    private void Start () {
        xScale100percents = healthBar.scale.x;	
	}

    public void Show(IActionObject target)
    {
        Hide();

        targerObject = target;
        string unitType = TagParser.GetObjectName(target.GetTag());
        string iconName = ActionObjectInformation.GetSmallIconName(unitType);
        int maxHealth = ActionObjectInformation.GetHealth(unitType);
        int curHealth = target.GetHealth();

        // For example, 30 of 120 health gives 25 percent and a bar a quarter of full width.
        float percents = (float)curHealth / (float)maxHealth * 100f;

        sprite.SetSprite(iconName);
        healthBar.scale = new Vector3(xScale100percents * percents / 100f, 1f , 1f);

        if (unitType == "Harverster")
        {
            int maxSpice = Harverster.maxSpice;
            int curSpice = (target as Harverster).spice;

            float progressPercents = (float)curSpice / (float)maxSpice * 100f;

            progressBar.scale = new Vector3(xScale100percents * progressPercents / 100f, 1f, 1f);
            go_progress.SetActive(true);
        }
        else if (unitType == "Windtrap" && World.world.IsTagContainsPlayerName(target.GetTag()))
        {
            int totallPower = World.world.GetPlayer(TagParser.GetFractionAndNumber(target.GetTag())).totallPower;
            int currentPower = World.world.GetPlayer(TagParser.GetFractionAndNumber(target.GetTag())).currentPower;

            // Values of zero or below become 1, so a player with no power gives 1 / 1 and a full
            // bar instead of a division by zero.
            totallPower = totallPower <= 0 ? 1: totallPower;
            currentPower = currentPower <= 0 ? 1 : currentPower;
            float progressPercents = (float)currentPower / (float)totallPower * 100f;

            progressBar.scale = new Vector3(xScale100percents * progressPercents / 100f, 1f, 1f);
            go_progress.SetActive(true);
        }
        else if (target.GetBuilding() != null)
        {
            //construction progress
            int bmaxProgress = 100;
            // Progress is treated as 0 to 100, so a value of 50 draws a half-width bar.
            int bcurProgress = target.GetBuilding().GetProgress();

            float bprogressPercents = (float)bcurProgress / (float)bmaxProgress * 100f;

            progressBar.scale = new Vector3(xScale100percents * bprogressPercents / 100f, 1f, 1f);
            
            go_progress.SetActive(true);
        }

        go_information.SetActive(true);
    }

    public void Hide()
    {
        go_progress.SetActive(false);
        go_information.SetActive(false);
    }

    private void Update()
    {
        if (go_information.activeSelf)
        {
            // When the target no longer exists, the panel stays open showing its last values.
            if (World.world.IsActionObjectExists(targerObject))
            {
                Show(targerObject);
            }
        }
    }
}
