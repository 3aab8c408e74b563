/*
 * Runs the battle scene's view. It subscribes to combat entity and unit events through Messenger
 * and to finger gestures, loads the terrain, and keeps the reticles, target pointer and detail
 * panel in step with the entity the player tapped. highlightedEntity is the shared selection
 * state: taps set it, entity removal clears it, and Update redraws its target pointer every frame.
 * Unit movement is delegated to one of two NavigationPath objects according to the owning side.
 * The death sequence holds isPaused and runs camera effects until its callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tyrant;
using Tyrant.Utils;

public class CombatController : MonoBehaviour
{
   public GameObject reticle;
    public GameObject activeReticle;
   public Transform battleParent;
    public Camera battleCamera;
    public CombatFloatText floatTextTemplate;
    public UnitInfoThumbnail detailPanel;
    public UnitInfoPopup infoPopup;
    public LanePointer targetPointer;
    public CombatPlayer player;
    public BattleCamera battleCameraManager;
    public GameObject slotSelection;
    [SerializeField]
    protected NavigationPath 		EnemyPath;
    [SerializeField]
    protected NavigationPath 		PlayerPath;
    public float zoomValue = 13f;
    public float zoomLength = 0.5f;
    public float slowmoValue = 0.25f;
    public float slowmoLength = 0.1f;
    public float turnLength = 1.5f;
    public float shakeValue = 0.01f;
    public float explosionDelay = 0.25f;
    public bool isPaused = false;

    GameObject terrain;
    CombatEntity highlightedEntity;

    void Start()
    {
        Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_ADDED", onCombatEntityAdded);
        Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_REMOVED", onCombatEntityRemoved);
        Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_DESTROYED", onCombatEntityRemoved);
        Messenger<UnitInfoThumbnail>.AddListener("UNIT_DRAG_STARTED", onUnitDragStarted);
        Messenger<int, int>.AddListener("UNIT_TAPPED", onUnitTapped);
        battleCamera.rect = Camera.main.rect;

        // A location ID of zero or below falls back to location 1.
        int currentLocation = Managers.Mission.CurrentLocationID;
        if (currentLocation <= 0)
        {
            currentLocation = 1;
        }
        Location currentLoc = Managers.Mission.LocationByID(currentLocation);
        Debug.Log("Found location=" + currentLocation + " loc = " + currentLoc);
        detailPanel.gameObject.SetActive(false);
        ServiceCampaignData campaign = Managers.Mission.getCampaign(Managers.Mission.getCurrentCampaign());
        // The campaign's own map background, when set, takes precedence over the current
        // location's.
        if (!string.IsNullOrEmpty(campaign.MapBG))
        {
            loadTerrain(campaign.MapBG);
        }
        else
        {
            loadTerrain(currentLoc.MapBG);
        }
    }

    void OnDestroy()
    {
        Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_ADDED", onCombatEntityAdded);
        Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_REMOVED", onCombatEntityRemoved);
        Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_DESTROYED", onCombatEntityRemoved);
        Messenger<UnitInfoThumbnail>.RemoveListener("UNIT_DRAG_STARTED", onUnitDragStarted);
        Messenger<int, int>.RemoveListener("UNIT_TAPPED", onUnitTapped);
        // Ending the death sequence here restores Time.timeScale to 1 if this object is destroyed
        // partway through it.
        EpicDeathEnd();
    }

    void Update() 
    {
        updateTargetPointer(highlightedEntity);
    }

    public void onUnitTapped(int unit_index, int uid)
    {
        // A UNIT_TAPPED message opens the info popup only outside the tutorial, and only a
        // positive uid is passed on to setCardInHand.
        if(!Managers.Tutorial.InTutorial)
        {
            infoPopup.OpenPopup(unit_index);
            if (uid > 0)
            {
                infoPopup.setCardInHand(uid);
            }
        }
    }

    public Vector3 GetPointOnPath(Vector3 currentPos, Vector3 targetPos, bool isPlayerOwned)
    {
        // Player-owned units follow PlayerPath and all others EnemyPath, so each side uses its own
        // navigation graph.
        if ( isPlayerOwned ) {
            return PlayerPath.NextStep( currentPos, targetPos );
        }
        return EnemyPath.NextStep( currentPos, targetPos );
    }

    public List<NavigationPoint> GetPathTo(Vector3 currentPos, Vector3 targetPos, bool isPlayerOwned)
    {
        if ( isPlayerOwned ) {
            return PlayerPath.PathTo( currentPos, targetPos );
        }
        return EnemyPath.PathTo( currentPos, targetPos );
    }

    public void onTapReturn()
    {
        Managers.ScreenMgr.NavigateTo(TScreen.Base, false, string.Empty);

    }

    public void onTapInfo()
    {
        if (highlightedEntity != null)
        {
            // The card's UnitIndex is set to 0 before the popup opens with that card data.
            highlightedEntity.cardData.UnitIndex = 0;
            infoPopup.OpenPopup(highlightedEntity.cardData);
        }
    }

    protected virtual void OnEnable()
    {
        FingerGestures.OnFingerDragBegin += onFingerDragBegin;
        FingerGestures.OnFingerDragMove += onFingerDragMove;
        FingerGestures.OnFingerDragEnd += onFingerDragEnd;
        FingerGestures.OnFingerTap += onFingerTap;
        // The battle camera's orthographic size is reset each time the component is enabled: 300
        // on phones and 380 otherwise.
        if (PhoneDoubleSize.isPhone)
        {
            battleCamera.camera.orthographicSize = 300;
        }
        else
        {
            battleCamera.camera.orthographicSize = 380;
        }

    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingerDragBegin -= onFingerDragBegin;
        FingerGestures.OnFingerDragMove -= onFingerDragMove;
        FingerGestures.OnFingerDragEnd -= onFingerDragEnd;
        FingerGestures.OnFingerTap -= onFingerTap;
    }

    protected void onFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
    }

    protected void onFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        Vector3 worldPos = ScreenUtil.ToWorldPos(fingerPos);
    }

    protected void onFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
    }

    protected void onFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        targetPointer.gameObject.SetActive(false);
        

        // A tap that lands on a tk2dButton under the main camera is left to the button and does
        // not change the selection.
        tk2dButton button = ScreenUtil.PickComponent<tk2dButton>(fingerPos, Camera.main);
        if (button != null)
            return;

        // Entities are picked through battleCamera rather than Camera.main; a miss clears the
        // selection, hiding the panel and the passive reticle.
        highlightedEntity = ScreenUtil.PickEntity(null, fingerPos, battleCamera);

        if (highlightedEntity != null)
        {
            detailPanel.LoadCard(player.GetCardData(highlightedEntity.cardData.CardUID));
            detailPanel.setCombatEntity(highlightedEntity);
            detailPanel.gameObject.SetActive(true);
            updateTargetPointer(highlightedEntity);
            attachReticle(highlightedEntity, false);
        }
        else
        {
            detailPanel.gameObject.SetActive(false);
            attachReticle(null, false);
        }
    }

    public void updateTargetPointer(CombatEntity entity=null)
    {
        // The pointer is hidden first and shown again only when the entity has a target with
        // health above zero, drawn from the entity's position to the target's x.
        targetPointer.gameObject.SetActive(false);
        if (entity != null)
        {
            CombatEntity target = player.getTarget(entity);
            if (target != null && target.getHealth() > 0)
            {
                Vector3 p1 = entity.getPosition(0f);
                Vector3 p2 = target.getPosition(0f);
                targetPointer.setPointer(p1, p2.x);
                targetPointer.gameObject.SetActive(true);
            }
            // Panel stats refresh whenever an entity is given, even without a live target.
            detailPanel.refreshStats();
        }


    }

    public void onUnitDragStarted(UnitInfoThumbnail thumb)
    {
        if(thumb != null)
        {
            
        }
    }

    public void highlightActiveUnit(CombatEntity entity)
    {
        attachReticle(entity, true);
    }

    public CombatEntity getHighlightedEntity()
    {
        return highlightedEntity;
    }

    public CombatEntity getHighlightedTarget()
    {
        if (highlightedEntity != null)
        {
            return player.getTarget(highlightedEntity);
        }
        else return null;
    }

    public CombatEntity getTarget(CombatEntity entity)
    {
        return player.getTarget(entity);
    }

    /// <summary>
    /// There are two separate reticle objects: the active one marks the acting unit and the passive
    /// one marks the tapped selection.
    /// </summary>
    protected GameObject getReticle(bool isActive)
    {
        if (isActive)
        {
            return activeReticle;
        }
        else
        {
            return reticle;
        }
    }

    protected void attachReticle(CombatEntity entity, bool isActive)
    {
        GameObject reticleObj = getReticle(isActive);
        if (entity == null)
        {
            reticleObj.SetActive(false);
            // Unparenting on hide stops the reticle from being carried along with, or destroyed
            // with, the entity it was on.
            reticleObj.transform.parent = null;
        }
        else
        {
            // Parenting to the entity at local zero makes the reticle follow the entity as it
            // moves.
            reticleObj.transform.parent = entity.getTransform();
            reticleObj.transform.localPosition = Vector3.zero;
            reticleObj.SetActive(true);
        }
    }

    public void onCombatEntityAdded(CombatEntity entity)
    {
        entity.setParent(battleParent);
        updateTargetPointer(highlightedEntity);
    }

    public void onCombatEntityRemoved(CombatEntity entity)
    {
        // This runs for both removal and destruction; if the removed entity was selected, the
        // panel and both reticles are cleared along with the selection.
        if (highlightedEntity == entity)
        {
            detailPanel.gameObject.SetActive(false);
            attachReticle(null, false);
            attachReticle(null, true);
            highlightedEntity = null;
        }
        // The active reticle is also freed when it sits on the removed entity, even if that entity
        // was not the selection.
        if (activeReticle.transform.parent == entity.getTransform())
            attachReticle(null, true);
        updateTargetPointer(highlightedEntity);
    }

    public void displayFloatText(Vector3 position, string text, Color color, string icon=null, float scale=1.0f)
    {
        try
        {
            // Each call creates a fresh copy of the template, and any exception while creating or
            // starting it is logged and swallowed so combat continues.
            CombatFloatText item = UnityEngine.Object.Instantiate(floatTextTemplate) as CombatFloatText;
            item.transform.position = position;
            item.transform.localScale = scale*Vector3.one;
            item.DoFloat(text, color, icon);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
public void loadMeshFromBundle(string assetName, Transform asset)
	{
        // This also serves as the asset bundle load callback, so it handles both bundle assets and
        // prefabs instantiated from Resources.
        terrain = asset.gameObject;
        terrain.transform.parent = battleParent;
        terrain.transform.localPosition = new Vector3(0f, -0.1f, 0f);
        terrain.transform.localScale = Vector3.one;
        terrain.layer = battleParent.gameObject.layer;
        // Every child, inactive ones included, is moved to the battle parent's layer so the whole
        // terrain shares that layer.
        var trans = terrain.GetComponentsInChildren<Transform>(true);
        foreach(var t in trans)
        {
            t.gameObject.layer = terrain.layer;
        }
        var lights = terrain.GetComponentsInChildren<Light>();
        foreach(var light in lights)
        {
            // Each light in the terrain affects only that one layer; for layer 8 the mask is 1<<8,
            // which is 256.
            light.cullingMask = 1<<terrain.layer;
        }
	}

    private void loadTerrain(string terrainName)
    {
        // Any terrain already loaded is destroyed before the new one loads.
        if (terrain != null)
        {
            Destroy(terrain);
            terrain = null;
        }
        UnityEngine.Object Object = Resources.Load("Terrain/" + terrainName);
        if(Object == null)
        {
            // When the Resources lookup fails and bundle 2 is loaded, the terrain arrives later
            // through the loadMeshFromBundle callback; otherwise the jungle_sunset prefab is used
            // instead.
            if(Managers.AssetBundles.isBundleLoaded(2))
            {
                Managers.AssetBundles.loadAsset(terrainName, 2, loadMeshFromBundle);
                return;
            }
            else
            {
                Object = Resources.Load("Terrain/jungle_sunset");
            }
        }
        GameObject terr = (GameObject)GameObject.Instantiate(Object);
        loadMeshFromBundle(string.Empty, terr.transform);
    }


    public void EpicDeathScene(CombatEntity entity, Action callback)
    {
        StartCoroutine(EpicDeath(entity, callback));
        
    }

    public void EpicDeathEnd()
    {
        // Stopping all coroutines on this component cancels a running EpicDeath before it reaches
        // its callback, so the time scale and pause flag are restored here.
        StopAllCoroutines();
        Time.timeScale = 1;
        isPaused = false;
    }

    protected IEnumerator EpicDeath(CombatEntity entity, Action callback)
    {
        // isPaused stays true for the whole sequence until the callback has run.
        isPaused = true;
        battleCameraManager.zoom(zoomValue, zoomLength, true);
        // iTween.LookTo rotates this controller's own object toward the dying entity over
        // turnLength seconds.
        iTween.LookTo(this.gameObject, entity.getPosition(0f), turnLength);
        // BattleCamera.shake ignores this request if a shake is already running.
        battleCameraManager.shake(25f, 1f);
        CombatEffect effect = new CombatEffect { SkillID = "death", Amount = 0, EffectName = "big_explosion", Duration = 1f, LoopForever = false, PlayImmediate = false };
        entity.doEffect(effect, false, true);
        effect = new CombatEffect { SkillID = "death", OnGround = true, Amount = 0, EffectName = "crater", Duration = 1f, LoopForever = true, PlayImmediate = false };
        entity.doEffect(effect, false, false);
        Managers.Audio.PlaySound("missile_hit_big");

        // WaitForSeconds counts scaled time, so the 2.1 second wait stretches if the time scale
        // has been lowered.
        yield return new WaitForSeconds(2f);
        yield return new WaitForSeconds(0.1f);
        // The time scale goes back to 1 before the callback runs.
        Time.timeScale = 1;
        callback();
        isPaused = false;
    }
}
