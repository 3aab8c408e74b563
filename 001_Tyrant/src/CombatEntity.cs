using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Utils;

/// <summary>
/// Visual and state wrapper for one card on the battlefield. The constructor registers it with the
/// entity manager, so callers get a live entity before setInfo has loaded a mesh; any code that
/// touches mesh must tolerate null until then.
/// </summary>
public class CombatEntity : Entity
{
	protected string cardName;

	//how healthy is this unit?
	protected int health;
	protected int maxHealth;
	
	protected GameObject root;
	
	//what does this unit look like?
	protected MeshAsset mesh;
	
	//healthbar goes here
	protected CombatInfoTooltip healthBar;
	//delay indicator goes here
	protected GameObject delayIndicator;

	//effect indicators. Effects could be anything, like on_fire, on_ice etc
	protected Hashtable statusMap;
	
	//status effects store effect_id with CombatEntity attached
	protected Hashtable statusEffectMap;
			
	protected RecoilEffect recoil;
	protected MaterialSwap materialSwap;
	
	protected float velocity = -200; //pixel per second
	protected float speed = 30; //how fast the unit moves
	protected float angleSpeed = 3; //how fast the unit turns towards the destination
	protected float idleTimer; //how long until the unit should go back to idle after attacking
	protected float currentSpeed; //a working var for m_Speed
	protected bool slowingDown; //flag that gets set when we are close to the destination
	protected Vector3 dest; //where the unit wants to go
	protected Vector3 finalDest; //final destination (when using pathfinding)
	
	protected bool dropped;
	
	//text status bubbles, used for skills, damage taken etc
	protected float floatTextOffset;

	protected List<NavigationPoint> path; // a path from current point to target

	//how much temp attack buff do you have?
	protected int permAttackBuff;
	protected int tempAttackBuff;

	public CombatEntity( string ownerID, int cardUID )
	{
		// UID is built as "card." plus the card UID, so two entities made for the same card UID
		// share one identifier.
		this.UID = "card." + cardUID;
		this.ownerID = ownerID;
		this.isInBattle = false;
		this.isDead = false;
		statusMap = new Hashtable();
		statusEffectMap = new Hashtable();

		// root is an empty holder created up front; the mesh, delay indicator, effects and recoil
		// all hang under it, so destroying root takes them down too.
		root = new GameObject();

		Managers.Entity.addEntity(this);
		// Field slots listen for this and refresh their visibility immediately.
		Messenger<CombatEntity>.Broadcast("COMBAT_ENTITY_ADDED", this);
	}
	
	public ServiceCombatCardMapData cardData { get; protected set; }
	
	//which player owns this unit
	public string ownerID { get; protected set; }
	
	//when is this unit ready for deployment?
	public int turnsLeft { get; protected set; }
	public int maxTurns { get; protected set; }
	
	public bool isInBattle { get; protected set; }

	//do we need some information from that bad battle controller?
	public CombatController controller { get; set; }

	public int fieldOrder { get; protected set; }
	public new bool isAttacker { get; protected set; }

	public  GameObject Mesh
	{
		get { return mesh.getGameObject(); }
	}

	public bool isDead
	{
		get; protected set;
	}
	
	// is this unit part of player1?
	public bool isPlayerOwned()
	{
		return this.ownerID == Managers.Authentication.UserID;
	}
	
	public void setFieldOrder(int fieldOrder)
	{
		this.fieldOrder = fieldOrder;
	}

	protected void loadMesh(Tyrant.Data.Card cardInfo)
	{
		if(mesh == null)
			mesh = new MeshAsset();
		mesh.loadMesh(cardInfo.MeshName, cardInfo.BundleID, root.transform);
	}

	#region new stuff 
	public void setInfo(ServiceCombatCardMapData cardData )
	{
		this.cardData = cardData;

		cardName = Managers.Card.GetCardByID(cardData.CardID).Name;

		// Card cost doubles as deployment delay: a cost of 3 means three turns before the unit is
		// ready.
		int turns = Managers.Card.getCardCost(cardData.CardID, cardData.Level);
		
		this.turnsLeft = turns;
		this.maxTurns = turns;


		Tyrant.Data.Card 	cardInfo = Managers.Card.GetCardByID(cardData.CardID);
		loadMesh(cardInfo);


		var combatComp = (CombatComponent)mesh.getGameObject().AddComponent("CombatComponent");
		combatComp.entity = this;

		var box  = (BoxCollider)mesh.getGameObject().AddComponent("BoxCollider");
		box.size = new Vector3(6,6,6);
		box.center = new Vector3(0,4,0);

		this.maxHealth = cardData.Health;
		this.health = maxHealth;

		int cost = Managers.Card.getCardCost(cardData.CardID, cardData.Level);

		// Cheaper cards drive faster; cost 0 gives 100, cost 4 gives 25. Any cost outside 0 to 4
		// keeps the default speed of 30.
		switch(cost)
		{
			case 0: this.speed = 100f;break;
			case 1: this.speed = 75f;break;
			case 2: this.speed = 50f;break;
			case 3: this.speed = 35f;break;
			case 4: this.speed = 25;break;
		}
		
		setAnimation("awake");
		
		// The awake animation runs for two seconds before loop switches the unit to idle.
		idleTimer = 2f;
	}
	

	//this can be overwritten to by abilities ?
	public void handleNewTurn ()
	{
		this.autoPointTurret();
		// Temporary attack buffs last one turn only; permanent buffs are left alone.
		this.tempAttackBuff = 0;
	}
		
	//automatically orientate the unit towards something that we have pato hate.
	public void autoPointTurret()
	{
		CombatEntity target = controller.getTarget(this);
		pointTurretAt(target, 2f);
	}
	#endregion
	
	//when the unit drops onto the field we need a fall animation 
	protected virtual	void handleImpact()
	{
		CombatEffect impact = new CombatEffect(){
			SkillID = string.Empty,
			Amount = 0,
			EffectName = "impact_dust",
			Duration = 1.5f,
			LoopForever = false,
			PlayImmediate = false,
		};
		
		Managers.Audio.PlaySound("unit_drop");
		
		this.doEffect(impact, false, false);
		
		controller.battleCameraManager.shake(5f, 0.25f);
		this.autoPointTurret();
	}

	#region positioning
	//where should this unit be located before it falls onto the field?
	//row 0 = leftmost column 1=rightmost column 2=leftmos 3=rightmost columns, going towards enemy
	protected Vector3 getStartLocation(float row, float col, bool isAttacker, bool elevate = true)
	{
		// Attackers mirror to negative x. Example: row 1 gives 100 + 150 = 250, so an attacker
		// sits at x = -250 and a defender at x = 250.
		float x = ((100 + ((row) * 150)) * (isAttacker ? -1 : 1));
		// Each column steps 130 units towards negative z from 220: column 0 is at 220, column 3 at
		// -170.
		float z = 220 - col * 130;

		return new Vector3(
			x, 0, z
		);
	}
	
	public Vector3 getLanePosition(int index)
	{
		// index / 4 is already integer division, so the float cast and floor change nothing; index
		// 6 gives row 1, column 2.
		int row = Mathf.FloorToInt((float)(index / 4));
		int col = index % 4; // 4 columns per row

		// Side is chosen by whether the local user owns the unit, not by the isAttacker flag.
		return this.getStartLocation(row, col, (this.ownerID == Managers.Authentication.UserID), false);
	}

	public void setLanePosition(int index)
	{
		fieldOrder = index;
		Vector3 lanePosition = getLanePosition(index);
		setDestination(lanePosition);
		// Field slots hide themselves once a unit has claimed their index.
		Messenger<int>.Broadcast("FIELD_SLOT_USED", index);
		this.autoPointTurret();
	}
	
	public void setPosition(bool isAttacker, int index)
	{
		//we haven't loaded the mesh yet
		if(mesh == null)
			return;

		this.fieldOrder = index;
		this.isAttacker = isAttacker;
		
		int row = Mathf.FloorToInt((float)(index / 4));
		int col = index % 4; // 4 columns per row

		root.transform.localPosition = this.getStartLocation(row, col, isAttacker, true);
		root.transform.rotation = this.controller.battleParent.rotation;
		// A random yaw of up to 35 degrees either way, then a facing turn of 90 degrees by side,
		// then a further jitter of up to 5 degrees, so dropped units don't line up exactly.
		root.transform.Rotate(Vector3.up, Random.value * 70 - 35);
		root.transform.Rotate(new Vector3(0,(isAttacker ? 90 : -90), 0));
		root.transform.Rotate(new Vector3(0,Random.value * 10 - 5, 0 ) );
		this.updateLayer();

		//no longer draggable
		this.isInBattle = true;

		this.showHealthBar();
		this.autoPointTurret();
		this.handleImpact();
	}

	protected void updateLayer()
	{
		// Every child, including inactive ones, is moved to the Battle layer so the battle camera
		// renders the whole unit.
		root.layer = LayerMask.NameToLayer("Battle");
		
		var children = root.GetComponentsInChildren<Transform>(true);
		foreach(var child in children)
		{
			child.gameObject.layer = root.layer;
		}
	}

	
	public void setDestination(Vector3 dest)
	{
		//sometimes we pass 0,0,0 to 
		if(dest == Vector3.zero)
		{
			if(this.path != null)
				this.path.Clear();

			this.dest = Vector3.zero;
			finalDest = Vector3.zero;
			this.currentSpeed = this.speed;
			this.slowingDown = false;
			return;
		}

		//store path to target
		path = controller.GetPathTo(root.transform.localPosition, dest, isPlayerOwned());

		//put first point of the path as "current destination"
		if(path.Count > 0)
			this.dest = path[0].Location;
		
		finalDest = dest;

		//start moving
		this.currentSpeed = this.speed;
		this.slowingDown = false;
	}

	private bool IsCloseEnough(float sqrMag)
	{
		if((dest - this.root.transform.position).sqrMagnitude < sqrMag)
		{
			return true;
		}

		return false;
	}

	private void moveTowardsDestination(float timeElapsed)
	{
		if(isDead)return;
		if (dest == Vector3.zero)
			return;
		if((UnityEngine.Object)root == null)
			return;
		
		
		var delta = dest - root.transform.position;
		
		//we want to break a little bit before
		//when destination is a goalpoint
		if(delta.magnitude < 30)	
		{
			//we're using pathfinding and should be close to destination - there are points left
			if(path.Count > 0)
			{
				//we are at the end of pathfinding
				if(path.Count <= 1)
				{
					//we need to store the current position to avoid snapping
					Vector3 pos = this.root.transform.position;
				
					//we use localPosition to ensure that the unit moves with the battle
					this.root.transform.localPosition = this.finalDest;
					this.dest = this.root.transform.position;
					//restore orig position to avoid snapping
					this.root.transform.position = pos;
					
					//we assigned "finalDestination" so we can clear the path
					this.path.RemoveAt(0);
				}
				else
				{
					this.path.RemoveAt(0);
					this.dest = path[0].Location;
				}
			}
			else
				this.slowingDown = true;
			//lets smoothly stop instead of stopping all of a sudden
		}
		
		if (this.slowingDown)
			this.currentSpeed -= this.speed * timeElapsed * 1.0f;

		//if we are slowed down to a stop - stop updating this unit
		if(this.currentSpeed <= 0)
		{
			// Clearing dest makes later calls return early until a new destination is set.
			this.dest = Vector3.zero;
			return;
		}
		
		var delta_movement = this.currentSpeed * timeElapsed;
		//rotate			
		if(!this.slowingDown)
		{
			Quaternion wantedRotation =
				Quaternion.LookRotation( delta );
			float diff = Vector3.Angle( delta, root.transform.forward );
			
				// Turning stops once the heading is within a degree, which avoids jitter from
				// endless tiny slerps.
				if(diff > 1)//we only slerp if the diff is more than 1 degree
				{
					root.transform.rotation = Quaternion.Slerp(
						root.transform.rotation,
						wantedRotation,
						timeElapsed * angleSpeed);
				}
		}
		#region moves this unit - this is not how we do it...
			// The unit always drives along its own forward axis and steers only by rotating, so it
			// arcs rather than sliding. The scaled delta is never used.
			delta = this.root.transform.forward;

			if(delta.magnitude > delta_movement)
			{
				
				delta.Normalize();
				delta *= delta_movement;
				
				
			}
			
			this.root.transform.Translate(Vector3.forward * delta_movement);
		#endregion
	}

	
	public Transform getParent()
	{
		if((UnityEngine.Object)root == null) return null;
		return root.transform.parent;
	}
	
	public Transform getTransform()
	{
		if((UnityEngine.Object)root == null) return null;
		return root.transform;
	}
	
	public Vector3 getPosition(float yOffset=0)
	{
		// Once root is destroyed this returns a point on the y axis at the given height, so
		// callers always get a value.
		if((UnityEngine.Object)root == null) return new Vector3(0, yOffset, 0);
		return root.transform.position;
	}
	
	public	Vector3 getWeaponPoint()
	{
		var pos = findChild("weaponpoint");
		
		//fail-safe, in the case the unit hasn't been set up with its weaponpoint yet
		if(pos == null)
		{
			Debug.LogWarning("Cannot find weaponpoint for mesh with card_id= " + this.cardData.CardID + ".");
			return this.getPosition(0);
		}

		return pos.position;
	}
	
	public Transform getWeaponPointTransform()
	{
		var pos = findChild("weaponpoint");
		
		if(pos == null)
			pos = this.root.transform;

		return pos;
	}
	
	public	Vector3 getHullPoint()
	{
		var pos = findChild("hull");
				
		//fail-safe, in the case the unit hasn't been set up with its weaponpoint yet
		if(pos == null)
		{
			if(this.cardData != null)
				Debug.LogWarning("Cannot find hull for mesh with card_id= " + this.cardData.CardID + ".");
			// Without a hull child the root position is used; the 25 only applies when root is
			// gone.
			return this.getPosition(25);
		}
		
		return pos.position;
	}

	public int getLayer()
	{
		return root.layer;
	}
	
	public int getHealth()
	{
		return health;
	}
	
	public int getMaxHealth()
	{
		return maxHealth;
	}
	
	public void decrementTime()
	{
		if(turnsLeft>0)
			turnsLeft--;
		
		showHealthBar();//update health bar

		this.updateDelay();
	}
	
	private void updateDelay()
	{
		if(turnsLeft > 0 )
		{
			if(delayIndicator == null)
			{
				// The indicator is created once and parented to root, so it moves with the unit
				// and dies with it.
				delayIndicator = (GameObject)GameObject.Instantiate(Resources.Load("UI/delay_indicator"));
				delayIndicator.transform.parent = root.transform;
				
				delayIndicator.transform.localPosition = Vector3.zero;
				
				delayIndicator.layer = root.layer;
			}
		}
		else if(turnsLeft <= 0 && delayIndicator != null)
		{
			//stop showing delay
			GameObject.Destroy(delayIndicator);
			delayIndicator = null;
		}
	}
	
	//which playerpanel does this unit belong to? allows us to move moveable elements
	public void setParent( Transform transform)
	{
		root.transform.parent = transform;
		
		// Reparenting resets scale to 10 on every axis; the unit's placement assumes this scale.
		root.transform.localScale = new Vector3(10,10,10);
	}
	
	private Vector3 getCenterPosition(bool offsetForAttacker, float z = 0)
	{
		if((UnityEngine.Object)root == null) return Vector3.zero;

		var centre = ScreenUtil.getScreenPos(controller.battleCamera, root.transform.position, (int)z);
		
		return centre;
	}
	
	public Transform doEffect(CombatEffect effect, bool actor, bool globalParent=false)
	{
		// A missing effect asset or an already destroyed root returns null, so callers must accept
		// a null result.
		var effectObj = Managers.Effects.GetInstance(TEffect.Skill, effect.EffectName, 1);
		if((UnityEngine.Object)effectObj == null) return null;
		
		if((UnityEngine.Object)root == null)
			return null;
		
		effectObj.parent = root.transform;
		effectObj.transform.rotation = Quaternion.identity;
		
		
		if(effect.OnGround)
		{
			effectObj.localPosition = Vector3.zero + effect.Offset;
		}
		else if(actor)
		{
			effectObj.position = this.getWeaponPoint() + effect.Offset;
		}
		else
		{
			effectObj.position = this.getHullPoint() + effect.Offset;
		}

		// A zero Scale means keep the prefab's own scale.
		if(effect.Scale != Vector3.zero)
		{
			effectObj.localScale = effect.Scale;
		}
		
		//lets give it some proper layering
		setToLayer(effectObj.gameObject, root.gameObject.layer);
		
		// Looping effects are never destroyed here; status effects rely on removeStatusEffect, and
		// the crater from die lives until root is destroyed with it.
		if(effect.LoopForever == false)
			GameObject.Destroy(effectObj.gameObject, effect.Duration);
		
		return effectObj;
	}
	
	//status effects are apparent visually. eg 'on fire' 'in flight' 'cloaked'
	public void setStatusEffect(string effect_id, CombatEffect effect)
	{
		//stop setting status effects after unit is dead
		if(isDead)return;

		// The data map is overwritten on each call, but the visual is spawned once per id, so
		// reapplying an effect does not stack visuals.
		this.statusEffectMap[effect_id] = effect;
		
		//how can we already have the effect?
		if(statusMap.ContainsKey(effect_id))
			return;
		
		var newEffect = doEffect(effect, false);
		
		statusMap.Add(effect_id, newEffect);
	}
	
	public Hashtable getStatus()
	{
		return this.statusEffectMap;
	}
	
	public void removeStatusEffect(string effect_id)
	{
		//stop setting status effects after unit is dead
		if(isDead)return;
		statusEffectMap.Remove(effect_id);
		if(statusMap.ContainsKey(effect_id))
		{
			Transform effect = (Transform)statusMap[effect_id];
			if((UnityEngine.Object)effect!=null)
				GameObject.Destroy(effect.gameObject);
			statusMap.Remove(effect_id);
		}
	}
	
	public void removeAllStatusEffects()
	{
		//stop setting status effects after unit is dead
		if(isDead)return;
		// Visuals are destroyed and both maps emptied, so a later setStatusEffect with the same id
		// spawns its visual again.
		foreach(Transform effect in statusMap.Values)
		{
			if((UnityEngine.Object)effect!=null)
				GameObject.Destroy(effect.gameObject);
		}
		statusMap.Clear();
		statusEffectMap.Clear();
	}
	
	//use this to orientate the unit towards its target
	public virtual void pointTurretAt(CombatEntity target, float duration)
	{
		//stop setting status effects after unit is dead
		if(isDead)return;

		//we currently can only lookat the mesh (but target is the whole card)
		Transform turret = findChild("turret");
	
		//some cards don't have a turret - so lets just rotate the root
		if(turret == null)
			turret = mesh.getGameObject().transform;
		
		if(turret != null && target != null)
		{
			System.Collections.Hashtable args = new System.Collections.Hashtable();
			args.Add("looktarget", target.getPosition());
			args.Add("time", duration);
				
			// iTween turns the turret over duration seconds towards the target's position at call
			// time; later target movement is not followed.
			iTween.LookTo (turret.gameObject, args);
		}
	}
	
	private Transform findChild(string name)
	{
		if((UnityEngine.Object)root==null)return null;
		// Only active children are searched, so an inactive weaponpoint, hull or turret counts as
		// missing.
		Transform[] children = root.transform.GetComponentsInChildren<Transform>();
		
		foreach (Transform child in children)
		{
			if(child.gameObject.name == name)
				return child;
		}
		return null;
	}
	
	public override void loop (float timeElapsed)
	{
		//can't animate this bad boy yet - mesh hasn't loaded
		if(this.mesh == null) return;

		this.showHealthBar();
		this.moveTowardsDestination(timeElapsed);

		//have we finished attacking? play idle animation again
		if(idleTimer>0)
		{
			idleTimer -= timeElapsed;
			
			if(idleTimer <= 0)
			{
				this.setAnimation("idle");
			}
		}

		if (floatTextOffset>0 )
		{
			// Float text stacking decays by 5 units a second back to zero, so new texts return to
			// the unit's centre.
			this.floatTextOffset-=5*timeElapsed;
			if(floatTextOffset<0)
				floatTextOffset = 0;
		}
	}
	
	public virtual void die()
	{
		//stop setting dest
		setDestination(Vector3.zero);

		//lets generate some deadly effects that kill the viewer from afar
		CombatEffect deathEffect = new CombatEffect( ){
			SkillID = "death",
			Amount = 0,
			EffectName = "missile_target",
			Duration = 1,
			LoopForever = false,
			PlayImmediate = false,
		};

		this.doEffect(deathEffect, false, true);//globalParent
		Managers.Audio.PlaySound("missile_hit_3");

		// Forcing turnsLeft to 0 removes the delay indicator.
		turnsLeft = 0;
		updateDelay();

		deathEffect = new CombatEffect( ){
			SkillID = "death",
			OnGround = true,
			Amount = 0,
			EffectName = "crater",
			Duration = 1,
			LoopForever = true,
			PlayImmediate = false,
		};
		
		this.doEffect(deathEffect, false);
		this.removeAllStatusEffects();
		
		//stop updating this unit
		isDead = true;
		
		//this is a hack because we cant destroy the mesh while other sequences are still running
		//will fix when other sequences actually use the turret and NOT the root[objectname] on turret_root
		this.mesh.getGameObject().SetActive(false);
		
		//destroy health bar
		if(healthBar != null)
		{
			healthBar.gameObject.SetActive(false);
		}
		
		controller.battleCameraManager.shake(5,0.5f);

		Messenger<CombatEntity>.Broadcast("COMBAT_ENTITY_DESTROYED", this);
	}
	
	//because we want to set destroy on a delay lets call this when all other sequences are concluded
	public void onDestroy()
	{
		GameObject.Destroy(mesh.getGameObject(), 3f);
		GameObject.Destroy(root, 3f);
		
		Managers.Entity.removeEntity(this);
		
		if(healthBar != null)
		{
			GameObject.Destroy(healthBar.gameObject);
			healthBar = null;
		}
		if(recoil != null)
		{
			GameObject.Destroy(recoil.gameObject);
		}
		if(materialSwap != null)
		{
			GameObject.Destroy(materialSwap.gameObject);
		}

		Messenger<CombatEntity>.Broadcast("COMBAT_ENTITY_REMOVED", this);
	}

	#endregion

	#region status updates
	protected virtual Vector3 getHealthBarScale()
	{
		return Vector3.one;
	}
	
	public void showHealthBar()
	{
		//dont update huds when dead
		if(this.isDead)return;

		if(healthBar == null)
		{
			var healthContainer = (GameObject)GameObject.Instantiate(Resources.Load("UI/Health Bar Mini"));
			healthBar = healthContainer.GetComponent<CombatInfoTooltip>();
			healthBar.transform.localScale = getHealthBarScale();
		}

		healthBar.transform.localPosition = getCenterPosition(false, -10f);
		healthBar.setDirection(this.isAttacker);

		// When this unit is highlighted as a target, the bar previews health after the highlighted
		// attacker's damage minus armour. Example: 10 attack against 3 armour shows 7 lost; armour
		// higher than attack shows no loss.
		if(controller.getHighlightedTarget() == this)
		{
			CombatEntity source = controller.getHighlightedEntity();
			int damage = source.getDamage();
			damage -= this.getArmor();
			
			if(damage < 0) damage = 0;
			healthBar.update(this.health - damage, this.maxHealth, this.health);
		}
		else
		{
			healthBar.update(this.health, this.maxHealth);
		}
		this.updateDelay();

		string name = cardName;
		if( this.turnsLeft > 0 )
			name+=" - " + turnsLeft;
	}
	
	//misc status updates - this could be layers that includes things like fire, invisible etc
	public void doAttackAnimation(float delay=3f)
	{
		setAnimation("attack");
		
		//reset idleTimer
		this.idleTimer = delay;
	}
	
	//animate the mesh root to go into some animation state
	public void setAnimation(string animationName)
	{
		Animation animation = this.getAnimation();
		if(animation != null)
		{
			// Only plays clips that exist on the Animation, so a mesh without that clip stays in
			// its current state.
			if(animation[animationName]  )
			{
				animation.Play(animationName);
			}
		}
	}
	
	//status something like 'destroyed' or 'damaged' and will float out from unit in screenspace
	public void displayStatus(string status, string skill=null)
	{
		Vector3 centre = getCenterPosition(false);
		
		string iconName = null;
		if(skill != null)
			iconName = "icon_" +skill + " 1";
		
		centre.Set(centre.x, centre.y - this.floatTextOffset, centre.z);
		controller.displayFloatText(centre,status, Color.white, iconName, 0.5f);
		
		// Each status pushes the next one 30 units lower so stacked texts don't overlap.
		floatTextOffset += 30;
	}

	//damage that is local to the soldier unit - can be an animation, damage increase etc
	public void takeDamage(int damage, string skill=null)
	{
		// Damage is not clamped; health can go negative, and a unit at 0 or below dies even on a 0
		// damage hit.
		health-=damage;
		
		Vector3 centre = getCenterPosition(false);
		
		if(damage > 0)
		{
			string iconName = null;
			if(skill != null)
				iconName = "icon_" +skill + " 1";
			
			centre.Set(centre.x, centre.y - this.floatTextOffset, centre.z);
			controller.displayFloatText(centre,string.Empty + damage, Color.white, iconName, 1f);
			
			floatTextOffset += 40;
			
			showHealthBar();
		}

		// A unit that is already dead does not die again.
		if(health <= 0 && !isDead)
		{
			die();
		}
	}
	
	public void buffAttack(int amount, bool isPermanent)
	{
		if(isPermanent)
			this.permAttackBuff += amount;
		else
			this.tempAttackBuff += amount;
	}

	public int getAttackBuff()
	{
		return this.permAttackBuff + this.tempAttackBuff;
	}

	public int getPermAttackBuff()
	{
		return this.permAttackBuff;
	}
	public int getTempAttackBuff()
	{
		return this.tempAttackBuff;
	}

	//get total damage - from weapon, items, boosts etc
	public int getDamage()
	{
		if(this.cardData == null)
			return 0;

		return Managers.Card.getCardAttack(this.cardData.CardID, this.cardData.Level) + this.getAttackBuff() ;
	}

	//get total armor
	public int getArmor()
	{
		if(this.cardData == null)
			return 0;


		return Managers.Card.getCardSkillValue(this.cardData.CardID, this.cardData.Level, "armored");
	}
	#endregion

	#region effects
	//set all unit mesh to be located on another layer for props and the like
	private static void setToLayer(GameObject obj, int layer)
	{
		var children = obj.GetComponentsInChildren<Transform>(true);
		foreach(var child in children)
		{
			child.gameObject.layer = layer;
		}
	}
	
	public Animation getAnimation()
	{
		if(mesh != null)
		return mesh.getGameObject().GetComponent<Animation>();
		
		return null;
	}


	public void handleRecoil(float distance, float duration, int numTimes)
	{
		//dodge recoilers
		if(Managers.Card.GetCardByID(this.cardData.CardID).IsInfantry)
			return;

		this.getRecoilEffect().activate(distance, duration, numTimes);
	}
	
	private RecoilEffect getRecoilEffect()
	{
		if(recoil == null)
		{
			// The recoil component is added once and reused; it prefers the turret, then the hull,
			// then root.
			Transform target = findChild("turret");
			
			//units without turrets will have their turret stripped to avoid turning 
			if(target == null)
				target = findChild("hull");
			
			//fall back - we can still apply recoils to the root node of a mech (this will break the turret marker)
			if(target == null)
				target = root.transform;

			recoil = target.gameObject.AddComponent<RecoilEffect>();
		}
		
		return recoil;
	}
	
	public void swapMaterial(string newMaterial, float duration)
	{
		getMaterialSwap().swapMaterial(newMaterial, duration);
	}
	
	private MaterialSwap getMaterialSwap()
	{
		if(materialSwap == null)
		{
			materialSwap = this.mesh.getGameObject().AddComponent<MaterialSwap>();
		}
		return materialSwap;
	}
	#endregion
}
