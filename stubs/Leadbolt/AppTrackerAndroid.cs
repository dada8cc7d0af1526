// Stand-in for the Leadbolt SDK's AppTrackerAndroid: no network, no key checked. It keeps the
// session key and lets a caller report a module failure, which raises onModuleFailedEvent.
public class AppTrackerAndroid
{
	public delegate void ModuleFailed ();
	public static event ModuleFailed onModuleFailedEvent;
	public static string SessionKey;

	public static void startSession (string key) { SessionKey = key; }

	/// <summary>What the SDK does when one of its modules fails.</summary>
	public static void ReportModuleFailure ()
	{
		if (onModuleFailedEvent != null) onModuleFailedEvent ();
	}
	public static void ClearHandlers () { onModuleFailedEvent = null; }
}
