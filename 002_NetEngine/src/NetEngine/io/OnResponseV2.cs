using NetEngine.session;

namespace NetEngine.io
{
	/// <summary>
	/// Called once for a request: with done true and the reply, or with done false and a null
	/// response when it timed out.
	/// </summary>
	public delegate void OnResponseV2(bool done, TMessage response, int msgIndex);
}
