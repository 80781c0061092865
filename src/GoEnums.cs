using UnityEngine;
using System;

public enum GoDuplicatePropertyRuleType
{
	None,
	RemoveRunningProperty,
	DontAddCurrentProperty
}


public enum GoLogLevel
{
	/// <summary>
	/// Lowest value, so it is 0 and the default for a field of this type.
	/// </summary>
	None, // a way to turn off logging
	Info,
	Warn,
	Error
}


/// <summary>
/// allows the lookAt property to lookAt a target or the next node in the Path
/// </summary>
public enum GoLookAtType
{
	None,	// don't lookAt
	NextPathNode,	// set the target in the property. the next node in the Path will be used
	TargetTransform	// use the target in the property as the target
}


public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}


/// <summary>
/// Values are powers of two so they can be combined, e.g. Position | Scale = 3.
/// </summary>
[Flags]
public enum GoShakeType
{
	Position		= 1,
	Scale			= 2,
	Eulers			= 4
}


public enum GoSmoothingType
{
	Lerp,
	Slerp
}


public enum GoSplineType
{
	StraightLine,
	QuadraticBezier,
	CubicBezier,
	CatmullRom
}


public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}


public enum GoUpdateType
{
	Update,
	LateUpdate,
	FixedUpdate,
	TimeScaleIndependentUpdate
}
