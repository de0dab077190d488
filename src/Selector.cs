/*
 * Draws the selection marker for a picked unit or building and keeps it on that object. Select
 * shows the information panel, turns on either the unit marker or the building corner sprites in a
 * friendly or enemy look, and restarts a blink coroutine. Update then moves the marker to the
 * target each frame until Deselect hides everything, stops blinking and clears the target.
 */
using System;
using System.Collections;
using UnityEngine;

public class Selector : MonoBehaviour
{
    public static Selector instance;

    public GameObject go_this;
    public GameObject go_unitSelection;
    public GameObject go_buildingSelections;

    public Transform tr_trans;

    public tk2dSprite unitSelection;
    public tk2dSprite[] buildingSelections;

    public Transform tr_target;

    private Transform[] tr_buildingSelections;

    private readonly string friendUnitSelection = "Cursor unit";
    private readonly string enemyUnitSelection = "Cursor unit red";
    private readonly string friendBuildingSelection = "Build selector 1";
    private readonly string enemyBuildingSelection = "Build selector 2";

    /// <summary>
    /// If several Selectors exist, the one whose Awake runs last becomes instance.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Select needs these cached transforms for buildings, so it must run after Start has
        // filled them.
        tr_buildingSelections = new Transform[buildingSelections.Length];
        for (int i = 0; i < buildingSelections.Length; i++)
        {
            tr_buildingSelections[i] = buildingSelections[i].transform;
        }
    }

    private void MoveTo(Vector2 position)
    {
        tr_trans.position = new Vector3(position.x, position.y, tr_trans.position.z);
    }

    /// <summary>
    /// Chooses what to blink once, from which marker is active, so it must start after Select
    /// activates one; it then flips that object every half second until stopped.
    /// </summary>
    private IEnumerator BlinkSelectorEn()
    {
        var whaite05 = new WaitForSeconds(0.5f);
        GameObject whatBlink = go_unitSelection.activeSelf ? go_unitSelection : go_buildingSelections;
        while (true)
        {
            yield return whaite05;
            whatBlink.SetActive(!whatBlink.activeSelf);
        }
    }

    public void Deselect()
    {
        MoveTo(Vector2.zero);

        go_unitSelection.SetActive(false);
        go_buildingSelections.SetActive(false);

        Information.instance.Hide();

        // Stopping by name works because Select also starts the blinker by name.
        StopCoroutine("BlinkSelectorEn");

        // Clearing the target stops Update from pulling the marker back to the old object.
        tr_target = null;
    }

    public void Select(IActionObject targetObject)
    {
        go_unitSelection.SetActive(false);
        go_buildingSelections.SetActive(false);

        tr_target = targetObject.GetTransform();
        tr_trans.position = new Vector3(tr_target.position.x, tr_target.position.y, tr_trans.position.z);

        Information.instance.Show(targetObject);

        if (targetObject.GetUnit() != null)
        {
            go_unitSelection.SetActive(true);

            String sprite = World.world.IsTagContainsPlayerName(targetObject.GetTag()) ? friendUnitSelection : enemyUnitSelection;
            unitSelection.SetSprite(sprite);

            // Stopping before starting keeps a single blinker; two would toggle the same object
            // and could cancel each other out.
            StopCoroutine("BlinkSelectorEn");
            StartCoroutine("BlinkSelectorEn");
        }
        else if (targetObject.GetBuilding() != null)
        {
            go_buildingSelections.SetActive(true);

            String spriteSel = World.world.IsTagContainsPlayerName(targetObject.GetTag()) ? friendBuildingSelection : enemyBuildingSelection;
            for (int i = 0; i < buildingSelections.Length; i++)
            {
                buildingSelections[i].SetSprite(spriteSel);
            }

            Vector2[] spritesLocations = BuildingRegistrator.GetLocationsOfSprites(targetObject.GetTransform().position, ActionObjectInformation.GetItemSize(TagParser.GetObjectName(targetObject.GetTag())));
            for (int i = 0; i < tr_buildingSelections.Length; i++)
            {
                // With more than one location, each corner sprite takes its own, which needs at
                // least as many locations as sprites; with one, every sprite sits on that point. Y
                // is negated in both cases.
                if (spritesLocations.Length > 1)
                {
                    tr_buildingSelections[i].position = new Vector3(spritesLocations[i].x, -spritesLocations[i].y, tr_trans.position.z);
                }
                else
                {
                    tr_buildingSelections[i].position = new Vector3(spritesLocations[0].x, -spritesLocations[0].y, tr_trans.position.z);
                }
            }

            StopCoroutine("BlinkSelectorEn");
            StartCoroutine("BlinkSelectorEn");
        }
        else
        {
            // Neither marker shows, so no blinker may toggle one back on.
            StopCoroutine("BlinkSelectorEn");
        }
    }

    private void Update()
    {
        // Follows the target each frame while keeping the marker's own z.
        if (tr_target != null)
        {
            tr_trans.position = new Vector3(tr_target.position.x, tr_target.position.y, tr_trans.position.z);
        }
    }
}
