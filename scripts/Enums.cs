/*
 * Declares four serializable enums with explicit zero-based values, so stored integers map to
 * fixed members.
 */
using System;

[Serializable]
public enum CharacterState
{
	Idle = 0,
	Walking = 1,
	Trotting = 2,
	Running = 3,
	Jumping = 4,
}

[Serializable]
public enum _GraphType
{
	Line = 0,
	Grid = 1,
	AGrid = 2,
}

[Serializable]
public enum _ListState
{
	Unassigned = 0,
	Open = 1,
	Close = 2,
}

[Serializable]
public enum _PathSmoothing
{
	Mean = 0,
	LOS = 1,
	MeanLOS = 2,
	None = 3,
}
