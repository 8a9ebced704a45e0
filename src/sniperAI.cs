/*
 * Boss AI on top of gruntAI that attacks from where it stands and moves between scene nodes.
 * PrePlanningPhase counts down turnsTilMove, scales the firecloak's unstealthPower with health,
 * and sets transporting to 1 with a new node when the countdown ends or health has dropped.
 * PlanMove then plans by that state: 0 attacks in place, 1 plans ability 2 and a path to the node,
 * and 2 paths there and attacks. Commence moves transporting from 1 to 2 and from 2 back to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class sniperAI : gruntAI {
bool halfHealth;
bool alreadyDone;
/// <summary>
/// Position in the three-turn attack cycle. It stays -1 until the first turn sets it to 0.
/// </summary>
int currentMove = -1;
bool damaged;
float autoKillRange = 128f;
	/// <summary>
	/// Candidate relocation points. PrePlanningPhase reads nodes[0], so at least one node is
	/// needed.
	/// </summary>
	public Transform[] nodes;
	public override void Commence(){
		self.noUnstealthOnHit = true;
		if(transporting == 2){
			transporting = 0;
		}
		if(transporting == 1){
			transporting = 2;
		}
	}
	/// <summary>
	/// When nothing is assigned, collects the direct children of the scene object "SniperAI Nodes".
	/// If that object is absent, nodes stays empty.
	/// </summary>
	void Awake(){
		if(nodes==null || nodes.Length==0){
			GameObject g = GameObject.Find("SniperAI Nodes");
			var nodez = new List<Transform>();
			if(g!=null){
				foreach(Transform t in g.transform){
					nodez.Add(t);
				}
			}
			nodes = nodez.ToArray();
		}
	}
	/// <summary>
	/// Waits a few frames and for any cutscene to end. planned stays false while this runs and is
	/// set true on each exit for transporting values 0, 1 and 2.
	/// </summary>
	public override IEnumerator PlanMove() {
		Debug.Log("Planning... "+currentMove);
		planned=false;
		yield return 1;
		yield return 1;
		while(fgm.cutscene){yield return 1;}
		yield return 1;
		yield return 1;
		planned=false;
		
		// Stops a second plan within one turn. PrePlanningPhase clears the flag.
		if(alreadyDone){planned=true;yield break;}
		alreadyDone=true;
		// Zeroes every cooldown so that none of them blocks the ability planned below.
		for(int i = 0; i < self.cooldowns.Length; i++){
			self.cooldowns[i]=0;
		}
		if(!halfHealth && self.health <= self.totalHealth/2){
			halfHealth=true;
		}
		if(transporting==0){
			// The first turn uses ability 0 against the closest enemy and starts the cycle at 0.
			if(firstTurn){
				firstTurn=false;
				self.aggroTarget = aiTools.FindClosestEnemy(self,10000f,false,false,false);
				currentMove=0;
				self.UseAbilityPlan(0,self.Pos(),ability.FiringMode.Manual);
				planned=true;
				yield break;
			}
			self.aggroTarget = null;
			self.aggroTarget = aiTools.FindAggroTarget(self,10000f,aiTools.priority.closest);
			self.powers[2].cooldownLeft=0;
			if(!manager.replaying){
				
				// Not advanced during a replay. The cycle runs 0, 1, 2, 0, so ability 0 is used
				// one turn in three and ability 1 on the other two.
				currentMove++;
				if(currentMove>=3){
					currentMove=0;
				}
			}
			if(currentMove==0){
				self.aggroTarget = aiTools.FindClosestEnemy(self,10000f,false,true,true);
				 // A target inside shroud is dropped, so ability 0 goes ahead with no aggro
				 // target.
				 if(self.aggroTarget!=null && self.aggroTarget.InShroud()){
					self.aggroTarget=null;
				}
				self.UseAbilityPlan(0,self.truePos,ability.FiringMode.Manual);
			}
			else{
				self.aggroTarget = aiTools.FindClosestEnemy(self,10000f,false,false,false);
				self.UseAbilityPlan(1,self.truePos,ability.FiringMode.Manual);
			}
			planned=true;
			yield break;
		}
		else{
			// Resets the relocation countdown to 3 turns when health is below half of vitality,
			// and to 5 otherwise.
			float ratio = (float)self.health/(float)(self.mobStats.vitality);
			if(ratio<0.5f){
				turnsTilMove = 3;
			}
			else{
				turnsTilMove=5;
			}
			currentMove=0;
			if(transporting == 1){
				self.UseAbilityPlan(2,self.truePos,ability.FiringMode.Manual);
				yield return StartCoroutine(self.PathfindBlipsTo(currentNode.position,true,false));
				planned=true;
				yield break;
			}
		}
		// State 2 moves to the chosen node and then fires ability 0, dropping a shrouded target as
		// above.
		if(transporting == 2){
			yield return StartCoroutine(self.PathfindBlipsTo(currentNode.position,true,false));
			self.aggroTarget = aiTools.FindClosestEnemy(self,10000f,false,true,true);
			if(self.aggroTarget!=null && self.aggroTarget.InShroud()){
				self.aggroTarget=null;
			}
			self.UseAbilityPlan(0,self.truePos,ability.FiringMode.Manual);
			planned=true;
			yield break;
		}
	}
	bool firstTurn = true;
	/// <summary>
	/// Turns left before a forced relocation. PrePlanningPhase lowers it by one each turn.
	/// </summary>
	int turnsTilMove = 5;

	/// <summary>
	/// -1 means no health has been recorded yet.
	/// </summary>
	int prevHealth = -1;
	/// <summary>
	/// While stealthed, prevHealth keeps following health, so damage taken in stealth never
	/// triggers a relocation. The weapon flag is on only when no power is in use and the unit is
	/// not stealthed.
	/// </summary>
	public override bool ActUpdate(){
		if(self.stealthed){
			prevHealth = self.health;
		}
		if(self.usingPower==null && !self.stealthed){
			self.mobStats.hasWeapon=true;
		}
		else{
			self.mobStats.hasWeapon=false;
		}
		ChildUpdate();
		return false;
	}
	unit tracking;
	float aggroTimer;
	/// <summary>
	/// Every 0.1 s of fixed time it searches again for the closest enemy within 5000. A hit
	/// replaces tracking, and lastTarget follows the tracked unit. A tracked unit that enters
	/// shroud is dropped.
	/// </summary>
	public override void ChildUpdate(){
		
		aggroTimer-=unit.fdt();
		if(tracking!=null && tracking.InShroud()){
			tracking=null;
		}
		if(aggroTimer<=0f){
			aggroTimer = (0.1f);
			unit t = aiTools.FindClosestEnemy(self,5000f,true,true);
			if(t!=null){
				tracking=t;
			}
		}
		if(tracking!=null){
		lastTarget = tracking.truePos;
		}
	}
	Vector2 lastTarget = Vector2.one;
	Transform currentNode;
	public override void PrePlanningPhase(){
		// When the countdown runs out, a relocation is forced and the countdown is reset.
		if(turnsTilMove <= 0){
			prevHealth = self.health;
			transporting = 1;
			UpdateNode();
			float ratio = (float)self.health/(float)(self.mobStats.vitality);
			if(ratio<0.5f){
				turnsTilMove = 3;
			}
			else{
				turnsTilMove=5;
			}
		}
		turnsTilMove--;
		alreadyDone=false;
		// With no accessory, installs a firecloak through repMan. The casts below assume the
		// accessory is a firecloak.
		if(self.currentAccessory==null){
			self.repMan.currentAccessory = new firecloak();
			self.currentAccessory.self = self;
		}
		// unstealthPower is 3 below a third of vitality, 2 below two thirds, and 1 otherwise. For
		// example, 40 out of 100 gives 0.4, so 2.
		float ratioz = (float)self.health/(float)(self.mobStats.vitality);
		if(ratioz<0.33f){
			((firecloak)self.currentAccessory).unstealthPower = 3;
		}
		else if(ratioz<0.66f){
			((firecloak)self.currentAccessory).unstealthPower = 2;
		}
		else{
			((firecloak)self.currentAccessory).unstealthPower = 1;
		}
		if(currentNode==null){
				currentNode = nodes[0];
		}
		// The first call only records health. After that, any drop below the recorded value starts
		// a relocation, but only when transporting is 0.
		if(prevHealth == -1){
			prevHealth = self.health;
		}
		else if(self.health < prevHealth && transporting == 0){
			prevHealth = self.health;
			transporting = 1;
			UpdateNode();
		}
		base.PrePlanningPhase();
	}
	/// <summary>
	/// Makes up to 51 random draws for a node other than currentNode. It then redraws while the new
	/// node is closer than Dist to the old one. Dist falls by one per redraw, so the required gap
	/// shrinks from 200. With one node, the loop is skipped.
	/// </summary>
	private void UpdateNode(){
		Transform last = nodes[Random.Range(0,nodes.Length)];
		for(int i = 0; i < 50; i++){
					if(last!=currentNode){
						break;
		}
					last = nodes[Random.Range(0,nodes.Length)];
		}
		Transform drawn = last;
		last = currentNode;
		currentNode = drawn;
		int infLoop = 0;
		float Dist = 200f;
		while(nodes.Length > 1 && ((last.position - currentNode.position).magnitude < Dist || last==currentNode)){
					currentNode = nodes[Random.Range(0,nodes.Length)];
					Dist--;
		}
	}
	/// <summary>
	/// 0 attacks in place, 1 means a relocation was just triggered, and 2 means moving to the node.
	/// </summary>
	int transporting=0;
	ParticleSystem portEffect;
	ParticleSystem portEffect2;
	/// <summary>
	/// Picks a random node and plays port effects at both ends. It then places the unit within 12
	/// units of the node and makes that its home.
	/// </summary>
	void Teleport(){
						Random.InitState(System.DateTime.Now.Millisecond);
						currentNode = nodes[Random.Range(0,nodes.Length)];
		if(portEffect == null){
						portEffect = ((GameObject)Instantiate(Resources.Load("felinaPort"),self.transform.position,Quaternion.identity)).GetComponent<ParticleSystem>();
		}
		if(portEffect2 == null){
						portEffect2 = ((GameObject)Instantiate(Resources.Load("felinaPort"),currentNode.position,Quaternion.identity)).GetComponent<ParticleSystem>();
		}
		for(int i = 0; i < 10; i++){
			// For i from 0 to 9, effects go at 0% to 90% of the way to the node. These ten are
			// created new on every call, while the two end effects are reused.
			Vector2 v = Vector2.MoveTowards(self.transform.position,currentNode.position,(Vector2.Distance(self.transform.position,currentNode.position)*i/10f));
		Instantiate(Resources.Load("felinaPort"),v,Quaternion.identity);
		}
				portEffect.transform.position = tools.RoundVector(self.truePos,0.01f*self.truePos.y);
				portEffect2.transform.position = tools.RoundVector(currentNode.position,currentNode.position.y*0.01f);
						portEffect.Play();
						portEffect2.Play();
						self.truePos = (Vector2)currentNode.position+Random.insideUnitCircle*12;
						self.transform.position = tools.RoundVector(self.truePos,0.01f*self.truePos.y);
						self.SetHome(self.truePos,0);
	}
	public GameObject firstAutoKillCutscene;
	bool firstAutoKill=true;
	/// <summary>
	/// After any cutscene, spawns an arrow from 6 units above the unit towards pos. It flies at
	/// 1500 and deals 10 damage, with a snipeTrail child, and ArrowRange sets its range.
	/// </summary>
	IEnumerator Fire(Vector2 pos) {
		while(fgm.cutscene){yield return 1;}
		float arrowVelocity = 1500f;
		float arrowTimer = 5f;
		int damage = 10;
		Vector2 origin = new Vector2(0,6f);
		unit tracking = null;
		if(tracking!=null && tracking.Dead()){
			tracking = null;
		}
		if(tracking == null){
			tracking = aiTools.FindClosestEnemy(self,5000f,true);
			if(tracking==null){
				// When the first search finds no enemy, it retries with a different flag set.
				tracking=aiTools.FindClosestEnemy(self,5000f,true,false);
			}
		}
		Vector2 direction = pos - self.truePos;
		GameObject arr = (GameObject)Instantiate(Resources.Load("arrow"));
		arr.GetComponent<arrow>().continueDuringPlanning=true;
		arr.name="SNIPEARROW";
		direction = direction.normalized;
		arr.GetComponent<arrow>().velocity = (direction)*arrowVelocity;
		arr.GetComponent<arrow>().truePos = self.truePos + origin;
		arr.GetComponent<arrow>().team = self.team;
		arr.GetComponent<arrow>().damage = damage;
		arr.GetComponent<arrow>().parent = self;
		arr.GetComponent<arrow>().tracking = tracking;
		GameObject tr =(GameObject)Instantiate(Resources.Load("snipeTrail"));
		tr.transform.parent = arr.transform;
		tr.transform.localPosition = Vector3.zero;
		soundPlayer.PlayFromResources("sounds/felinaFire",1f,1f);
		arr.GetComponent<arrow>().OverrideStart();
		arr.GetComponent<arrow>().rangeOut = ArrowRange();
	}
	/// <summary>
	/// 12800 plus 64 per point of repMan.range. A range of 2 gives 12928.
	/// </summary>
	public float ArrowRange(){
		return 12800 + self.repMan.range*64;
	}
}
