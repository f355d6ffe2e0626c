/*
 * Holds per-ball state and visuals: who holds the ball, which team last threw it, its level, and
 * whether it is near a player or inside the play boundary. It raises a destroy flag that
 * BallManagerScript polls. Update clears the throwing team two seconds after release and flags a
 * long-unheld ball that lies off the spawn line. It also pushes the team color and emission into
 * the renderer each frame. Other scripts drive it through setters such as SetPlayerHolding,
 * SetPlayerClose and BallInside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallScript : MonoBehaviour
{
    private bool destroyMe = false;
    private bool ballInside = true;
    private int levelState = 0;
    private Transform ballSpawnPoint;
    private GameObject playerHoldingBall = null;
    /// <summary>
    /// Count of pickup zones that currently contain the ball; while it is above zero the idle
    /// timeout cannot flag the ball.
    /// </summary>
    private int playersClose = 0;
    private float resetTeamTimeOffset = 2f;
    /// <summary>
    /// Absolute time after which an unheld ball loses its team; it starts at zero, so an unheld
    /// ball is reset on its first frame.
    /// </summary>
    private float resetTeamTime = 0f;
    private float timeLastHeld = 0f;
    private float timeToReset = 10f;
    private float emissiveExpoWeight = 1f;

    private Light glow;

    [SerializeField] private ETeam teamWhoThrew = ETeam.NoTeam;

    /* Materials */
    private Renderer ballRenderer;
    [SerializeField] private Color32 team1Color;
    [SerializeField] private Color32 team2Color;
    [SerializeField] private Color32 defaultColor;
    private Color currentColor;

    /* FX */
    [SerializeField] private GameObject flames;

    /* Sounds */
    private AudioSource audioSource;
    [SerializeField] private AudioClip ballHitGround;
    [SerializeField] private AudioClip ballLevelUp;
    [SerializeField] private AudioClip ballFire;

    [SerializeField] private MaterialPropertyBlock _propMaterial;

    private void Awake()
    {
        timeLastHeld = Time.time;
        ballSpawnPoint = GameObject.Find("BallSpawnPoint").transform;
        audioSource = GetComponent<AudioSource>();
        _propMaterial = new MaterialPropertyBlock();
        glow = gameObject.GetComponentInChildren<Light>();
        ballRenderer = gameObject.GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {

        if (playerHoldingBall == null)
        {
            if (Time.time > resetTeamTime)
            {
                teamWhoThrew = ETeam.NoTeam;
                flames.GetComponent<ParticleSystem>().Stop();
                levelState = 0;
            }

            // Example: with the spawn point at z 0, a ball left unheld for ten seconds with no
            // zone around it is flagged at z 0.5 but kept at z 0.05, inside the 0.1 band.
            if(Time.time >= (timeLastHeld + timeToReset) && playersClose == 0
                && (transform.position.z < ballSpawnPoint.position.z - 0.1f || transform.position.z > ballSpawnPoint.position.z + 0.1f))
            {
                destroyMe = true;
            }
        }
        else if(playerHoldingBall != null)
        {
            timeLastHeld = Time.time;
        }

        //Level State
        if (teamWhoThrew == ETeam.Team1)
        {
            currentColor = team1Color;
        }
        else if (teamWhoThrew == ETeam.Team2)
        {
            currentColor = team2Color;
        }
        else if (teamWhoThrew == ETeam.NoTeam)
        {
            currentColor = defaultColor;
        }

        // Level 0 keeps full emissive exposure weight, level 1 lowers it to 0.9 and level 2 to 0;
        // any other level leaves the previous weight in place.
        if (levelState == 0)
        {
            emissiveExpoWeight = 1f;
        }
        else if (levelState == 1)
        {
            emissiveExpoWeight = 0.9f;
        }
        else if (levelState == 2)
        {
            emissiveExpoWeight = 0f;
        }

        // Reading the block first keeps any other overrides on this renderer, and the property
        // block changes only this ball without creating a new material.
        ballRenderer.GetPropertyBlock(_propMaterial);
        _propMaterial.SetVector("_BaseColor", currentColor);
        _propMaterial.SetVector("_EmissiveColor", currentColor);
        _propMaterial.SetFloat("_EmissiveExposureWeight", emissiveExpoWeight);
        ballRenderer.SetPropertyBlock(_propMaterial);
    }

    /// <summary>
    /// After t seconds, flags the ball for destruction only if it is still outside the boundary at
    /// that moment.
    /// </summary>
    IEnumerator Blink(float t)
    {
        yield return new WaitForSeconds(t);

        if(!ballInside)
            destroyMe = true;
    }

    private void OnCollisionEnter(Collision coll)
    {
        Debug.Log("Ball hit " + coll.gameObject.name);
        if(coll.gameObject.name == "Floor")
        {
            Debug.Log("Ball hit ground");
            if(!audioSource.isPlaying)
                audioSource.PlayOneShot(ballHitGround);
        }
    }

    public void BallInside(bool inside)
    {
        ballInside = inside;

        if(!ballInside)
            StartCoroutine(Blink(3f));
    }

    public bool GetDestroyMe()
    {
        return destroyMe;
    }

    public void SetDestroyMe(bool dm)
    {
        destroyMe = dm;
    }

    public ETeam GetWhoThrew()
    {
        return teamWhoThrew;
    }

    public void SetWhoThrew(ETeam t)
    {
        teamWhoThrew = t;
    }

    public GameObject GetPlayerHolding()
    {
        return playerHoldingBall;
    }

    public void SetPlayerHolding(GameObject p)
    {
        playerHoldingBall = p;

        // Releasing the ball opens the two-second window before its team resets; picking it up
        // drops the level back to 0.
        if (playerHoldingBall == null)
        {
            resetTeamTime = Time.time + resetTeamTimeOffset;
        }
        else
        {
            levelState = 0;
        }
    }

    public GameObject GetFlames()
    {
        return flames;
    }
    
    public void SetLevelState(int lvl)
    {
        levelState = lvl;

        // Any level of 1 or more plays the level-up clip, and level 2 also plays the fire clip at
        // half volume.
        if(lvl >= 1)
        {
            audioSource.PlayOneShot(ballLevelUp);
        }

        if (lvl == 2)
        {
            audioSource.PlayOneShot(ballFire, 0.5f);
        }
    }

    public void SetPlayerClose(bool b)
    {
        // Enter and exit calls must pair up, because the idle-destroy check needs this count to be
        // exactly zero.
        if (b)
            playersClose++;
        else
            playersClose--;
    }
}
