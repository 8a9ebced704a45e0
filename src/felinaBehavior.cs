/*
 * AI for a unit that alternates between the ground and perching on active nodes named "golemnode".
 * _Evaluate plans each turn: after three turns on the ground it paths to the nearest roost at
 * double speed; otherwise it heads for the most remote escape node, and while perched it keeps
 * using power 0. _ActUpdate lands the unit on the roost once it is in range, and knocks it down
 * with damage if that roost disappears. The static cannon list is shared by every instance and is
 * reset on each start-up.
 */
using System;
using UnityEngine;

public class felinaBehavior : unitBehavior
{
	public Transform bow;

	private bool tooClose;

	private float regMoveSpeed;

	/// <summary>
	/// Holds three slots; only the first numCannonsToDestroy are searched.
	/// </summary>
	public static smallCannon[] cannonToDestroy;

	public static int numCannonsToDestroy;

	private bool noMoreRoosts;

	private int turnsOnGround;

	public GameObject currentNode;

	private Vector2 prevPos;

	private bool onGround = true;

	private float st = 0.2f;

	private float at = 0.4f;

	protected override void _StartUp()
	{
		cannonToDestroy = new smallCannon[3];
		numCannonsToDestroy = 0;
		regMoveSpeed = parent.moveSpeed;
		dodgeCannons = true;
		reverseAbilityPriority = true;
		code = "felina";
		prevPos = parent.truePos;
		turnsOnGround = 3;
	}

	/// <summary>
	/// Cancels the current ability, then knocks the unit up by 15 and away in a random direction at
	/// up to 150.
	/// </summary>
	public override void CannonHit()
	{
		parent.CancelAbility();
		soundPlayer.PlayFromResources("sounds/felinaWoosh", 1f, 1f);
		GameObject port = UnityEngine.Object.Instantiate(Resources.Load("felinaPort")) as GameObject;
		port.transform.position = parent.truePos;
		parent.status.AddKnockUpVelocity(15f);
		parent.status.AddKnockBackVelocity(UnityEngine.Random.insideUnitCircle * 150f);
	}

	/// <summary>
	/// Returns the first listed cannon that is set and active, or null.
	/// </summary>
	public static smallCannon FindCannonToDestroy()
	{
		for (int i = 0; i < numCannonsToDestroy; i++)
		{
			if (cannonToDestroy[i] != null && cannonToDestroy[i].gameObject.activeSelf)
			{
				return cannonToDestroy[i];
			}
		}
		return null;
	}

	protected override bool _Evaluate()
	{
		parent.noCannon = true;
		prevPos = parent.truePos;
		// Power 0 is on only off the ground or once no roosts remain; power 1 is on only on the
		// ground.
		parent.powers[0].enabled = (!onGround || noMoreRoosts);
		parent.powers[1].enabled = onGround;
		// Starts at 3, so the third evaluation on the ground reaches 0 and tries for a roost.
		turnsOnGround--;
		if (onGround)
		{
			parent.powers[0].totalCooldown = 3;
			parent.powers[1].totalCooldown = 2;
			float nearest = 1000000f;
			Vector2 target = Vector2.zero;
			parent.moveSpeed = regMoveSpeed;
			// Searches for a roost only once the count runs out and roosts remain; otherwise the
			// else branch flees.
			if (!noMoreRoosts && turnsOnGround <= 0)
			{
				GameObject[] nodes = GameObject.FindGameObjectsWithTag("aiNode");
				currentNode = null;
				foreach (GameObject node in nodes)
				{
					if (node.name == "golemnode" && node.activeSelf)
					{
						Vector2 nodePos = node.transform.position;
						if ((parent.truePos - nodePos).magnitude < nearest)
						{
							target = nodePos;
							nearest = (parent.truePos - nodePos).magnitude;
							currentNode = node;
						}
					}
				}
				if (currentNode != null)
				{
					parent.moveSpeed = regMoveSpeed * 2f;
					parent.Reset(false);
				}
			}
			else
			{
				parent.powers[1].totalCooldown = 3;
				currentNode = null;
				target = aiTools.FindMostRemoteNode("escapeNode").transform.position;
				// Power 0 stays off while the escape point is more than 100 units away.
				if ((target - parent.truePos).magnitude > 100f)
				{
					parent.powers[0].enabled = false;
				}
				else
				{
					parent.powers[0].enabled = true;
				}
			}
			// A zero target means no roost was found, or the escape node is at the origin; roosts
			// are then marked gone and the turn returns false.
			if (target != Vector2.zero)
			{
				smallCannon cannon = FindCannonToDestroy();
				if (cannon != null)
				{
					// Clearing power 2's cooldown lets it be used on a live cannon this turn while
					// the unit stays put.
					parent.cooldowns[2] = 0;
					parent.StayPutWithAutoAbility(2);
				}
				// Reseeds Unity's global random generator from the clock's millisecond, then aims
				// within 48 units of the target.
				UnityEngine.Random.InitState(DateTime.Now.Millisecond);
				parent.PathfindBlipsAllAtOnce(target + UnityEngine.Random.insideUnitCircle * 48f, true, true, null);
				return true;
			}
			noMoreRoosts = true;
		}
		else
		{
			// While perched, power 0's cooldown is reset and the power is used every turn.
			parent.powers[0].totalCooldown = 1;
			parent.cooldowns[0] = 0;
			parent.StayPutWithAutoAbility(0);
			return true;
		}
		return false;
	}

	public override void ImportantObject(GameObject g)
	{
	}

	protected override void _ActUpdate()
	{
		if (onGround && parent.status.knockedUp)
		{
			mob.mobActing = true;
		}
		if (onGround && currentNode != null)
		{
			// Within 30 units the unit lands: its position snaps to the node's "base" child, and
			// its drawn body is raised by the roost's height above that base.
			if (((Vector2)currentNode.transform.position - parent.truePos).magnitude < 30f)
			{
				onGround = false;
				parent.truePos = (Vector2)currentNode.transform.Find("base").position;
				parent.status.SetDrawBodyY(currentNode.transform.Find("roost").transform.position.y - currentNode.transform.Find("base").position.y);
				parent.moving = false;
				parent.prevPos = parent.truePos * 1.01f;
				// Facing depends on which side of y -100 and of x -100 the roost lies.
				if (parent.truePos.y > -100f)
				{
					parent.facingUp = false;
				}
				else
				{
					parent.facingUp = true;
				}
				if (parent.truePos.x < -100f)
				{
					parent.facingLeft = false;
				}
				else
				{
					parent.facingLeft = true;
				}
				if (parent.usingPower != null)
				{
					parent.FinishActAbility(false);
				}
				soundPlayer.PlayFromResources("sounds/felinaWoosh", 1f, 1f);
				GameObject port = UnityEngine.Object.Instantiate(Resources.Load("felinaPort")) as GameObject;
				port.transform.position = currentNode.transform.Find("roost").transform.position;
			}
		}
		if (!onGround)
		{
			// The hitbox and selector shrink to zero while the unit is perched and return to full
			// size on the ground.
			parent.transform.Find("hitbox").transform.localScale = Vector3.zero;
			parent.transform.Find("unitSelector").transform.localScale = Vector3.zero;
			// If the roost is gone, the unit takes 20 damage and is knocked toward the origin at
			// 100 and up at 200. It is back on the ground with its three-turn count restored.
			if (currentNode == null || !currentNode.activeSelf)
			{
				mob.mobActing = true;
				currentNode = null;
				parent.Damage(this, 20);
				parent.status.keepStatic = false;
				onGround = true;
				manager.inst.GiveMoreTime(2f);
				parent.status.flyingOverObstacles = true;
				parent.status.SetKnockBackVelocity((Vector2.zero - parent.truePos).normalized * 100f);
				parent.status.SetKnockUpVelocity(200f);
				GameObject knockParticles = UnityEngine.Object.Instantiate(Resources.Load("felinaKnockParticles")) as GameObject;
				knockParticles.transform.parent = parent.drawer.drawBody;
				knockParticles.transform.localPosition = new Vector3(0f, 0f, 0.1f);
				turnsOnGround = 3;
			}
		}
		else
		{
			parent.transform.Find("hitbox").transform.localScale = Vector3.one;
			parent.transform.Find("unitSelector").transform.localScale = Vector3.one;
		}
		prevPos = parent.truePos;
		// keepStatic holds only while the unit is perched.
		parent.status.keepStatic = !onGround;
	}
}
