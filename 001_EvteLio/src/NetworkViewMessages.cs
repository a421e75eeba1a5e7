using UnityEngine;


/// <summary>
/// Enumeration of all available network layer messages.
/// Immediate values are sent by INetworkingView implementation.
/// </summary>
public enum NetworkViewMessages
{
  /// <summary>
  /// Values are implicit, from NetworkError 0 to UserVariablesUpdate 13. The INetworkingView
  /// implementation sends these directly, so inserting a member changes what existing values mean.
  /// </summary>
  NetworkError,

  LoginError,

  JoinedRoom,

  JoinRoomFailed,

  MessageReceived,

  LobbyMessage,

  ConnectionLost,

  RoomUserChange,

  RoomUserCountChange,

  RoomCapacityChange,

  RoomCreateResult,

  RoomRemove,

  RoomVariablesUpdate,

  UserVariablesUpdate,

}
