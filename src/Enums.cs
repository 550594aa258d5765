/*
 * Gathers small enums for animation states, serialization choices, ownership, show states, view
 * sync, room joining, leaderboard layout, matchmaking, random movement axes, receivers and server
 * connections. Only MatchmakingMode and ReceiverGroup are byte-backed with explicit values; the
 * rest number from zero in declaration order, so reordering their members changes their values.
 */
using UnityEngine;

public enum AnimationState
{
	Out,
	Appearing,
	In,
	Disappearing,
}

public enum OnSerializeTransform
{
	OnlyPosition,
	OnlyRotation,
	OnlyScale,
	PositionAndRotation,
	All
}

public enum OnSerializeRigidBody
{
	OnlyVelocity,
	OnlyAngularVelocity,
	All
}

public enum OwnershipOption
{
	Fixed,
	Takeover,
	Request
}

public enum ShowState
{
	Ready,
	OnLoad,
	Loaded,
	OnShow,
	Showed,
	OnError,
	OnHide
}

public enum ViewSynchronization
{
	Off,
	ReliableDeltaCompressed,
	Unreliable,
	UnreliableOnChange
}

internal enum JoinType
{
	CreateRoom,
	JoinRoom,
	JoinRandomRoom,
	JoinOrCreateRoom
}

public enum LeaderBoardTeamGridType
{
	Horizontal,
	Vertical
}

public enum MatchmakingMode : byte
{
	FillRoom = 0,
	SerialMatching = 1,
	RandomMatching = 2
}

public enum RandomMoveCoordinates
{
	None,
	XY,
	XZ,
	YZ,
	XYZ
}

public enum ReceiverGroup : byte
{
	Others = 0,
	All = 1,
	MasterClient = 2
}

public enum ServerConnection
{
	MasterServer,
	GameServer,
	NameServer
}
