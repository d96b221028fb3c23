// Escape or Return pressed while no dialog button took it (MainBase.Update).
public static class ReturnEscapeEvent
{
	public static bool EscapePressed;
	public static bool OkPressed;
}
