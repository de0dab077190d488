/*
 * Pools explosion and smoke effects in three lists of AnimationController, one per Animations
 * kind. ShowAnimation reuses the first idle entry of the matching list and moves it to the
 * requested position. When every entry is busy it calls InstantiateAnimation, which clones the
 * kind's prefab, appends it to the list, parents it and plays it. Entries become idle again when
 * their own clip completes, so the lists only ever grow. Awake publishes the static instance,
 * which Barracks.Damage uses to show a building explosion.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationPool : MonoBehaviour 
{
    #region Fields
    public static AnimationPool instance;
    public GameObject go_explodeUnit;
    public GameObject go_explodeBuilding;
    public GameObject go_smoke;

    public Transform tr_parentAnimation;
    public int poolCount = 10;

    public List<AnimationController> smokes = new List<AnimationController>();
    public List<AnimationController> unitExplodes = new List<AnimationController>();
    public List<AnimationController> buildingExplodes = new List<AnimationController>();
    #endregion

    #region Methods
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Instantiate special animation
    /// </summary>
    /// <param name="animation">Animations.Smoke.</param>
    /// <param name="position">Position.</param>
    public void InstantiateAnimation(Animations animation, Vector3 position)
    {
        GameObject go = null;
        AnimationController animControl = null;
     
        switch(animation)
        {
            case Animations.ExplodeBuilding:

                go = Instantiate(go_explodeBuilding, position, Quaternion.identity);
                animControl = go.GetComponent<AnimationController>();
                buildingExplodes.Add(animControl);

                break;

            case Animations.ExplodeUnit:

                go = Instantiate(go_explodeUnit, position, Quaternion.identity);
                animControl = go.GetComponent<AnimationController>();
                unitExplodes.Add(animControl);

                break;

            case Animations.Smoke:

                go = Instantiate(go_smoke, position, Quaternion.identity);
                animControl = go.GetComponent<AnimationController>();
                smokes.Add(animControl);

                break;

            default:
                Debug.LogWarning("Unknown animation: " + animation);
                break;
        }

        if (go != null)
        {
            // New effects are grouped under tr_parentAnimation; the parameterless Play is enough
            // here because Instantiate already placed the object at position.
            go.transform.parent =  tr_parentAnimation;
        }

        if (animControl != null)
        {
            animControl.Play();
        }
    }

    /// <summary>
    /// Show animation if animation is not used, if is used -> create new animation and show it
    /// </summary>
    /// <param name="animation">Animations.Smoke.</param>
    /// <param name="position">Position.</param>
    public void ShowAnimation(Animations animation, Vector3 position)
    {
		// For an unknown kind anims stays this empty list, so the loop finds nothing and
		// InstantiateAnimation is called, which warns again and creates nothing.
		List<AnimationController> anims = new List<AnimationController>();

        switch (animation)
        {
            case Animations.ExplodeBuilding:
                
                anims = buildingExplodes;

                break;

            case Animations.ExplodeUnit:

                anims = unitExplodes;

                break;

            case Animations.Smoke:

                anims = smokes;

                break;

            default:
                Debug.LogWarning("Unknown animation: " + animation);
                break;
        }

        bool showed = false;

        // Takes the first controller in list order whose isUsing is false. With three smokes where
        // the first two still play, the third is moved and replayed. No entry is ever removed.
        for (int i = 0; i < anims.Count; i++)
        {
            if (!anims[i].isUsing)
            {
                anims[i].Play(position);
                showed = true;
                break;
            }
        }
        if (!showed)
        {
            InstantiateAnimation(animation, position);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1) && unitExplodes.Count > 0)
        {
            // Replays the first unit explosion, once one has been created.
            unitExplodes[0].Play();
        }  
    }
    #endregion
}
