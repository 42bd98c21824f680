namespace NetEngine.session
{
	/// <summary>
	/// First byte of every message (see TMessage): written as (byte)msgType and read back with
	/// Enum.ToObject.
	/// </summary>
	public enum MessageType : byte
	{
		LogonRequest = 1,
		LogonReply = 2,
		LogoutRequest = 3,
		LogoutReply = 4,
		Request = 5,
		Response = 6,
		Publish = 7,
		Subscribe = 8,
		Unsubscribe = 9,
		RoomMsg = 10,
		Ping = 11,
		Pong = 12,
		ResendRequest = 13,
		ResendResponse = 14,
	}
}
