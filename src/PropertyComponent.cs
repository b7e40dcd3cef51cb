/*
 * Holds an actor's combat stats as plain fields behind pass-through properties. The setters store
 * values without clamps or checks, so callers such as BuffComponent add to and subtract from them
 * directly.
 */
using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;
using Game.Extension.Asset;

public class PropertyComponent : ActorComponent
{	
	#region Variable
	private int attack;
	private int defence;
	private int maxHp;
	/// <summary>
	/// Nothing here ties hp to maxHp; any limit must be kept by callers.
	/// </summary>
	private int hp;
	private float moveSpeed;
	private float attackSpeed;
	private int level;
	#endregion

	public int _Attack
	{
		set
		{
			attack = value;
		}
		get
		{
			return attack;
		}
	}

	public int _Defence
	{
		set
		{
			defence = value;
		}
		get
		{
			return defence;
		}
	}

	public int _MaxHP
	{
		set
		{
			maxHp = value;
		}
		get
		{
			return maxHp;
		}
	}

	public int _HP
	{
		set
		{
			hp = value;
		}
		get
		{
			return hp;
		}
	}

	public float _MoveSpeed
	{
		set
		{
			moveSpeed = value;
		}
		get
		{
			return moveSpeed;
		}
	}

	public float _AttackSpeed
	{
		set
		{
			attackSpeed = value;
		}
		get
		{
			return attackSpeed;
		}
	}

	public int _Level
	{
		set
		{
			level = value;
		}
		get
		{
			return level;
		}
	}
}
