/// <summary>
/// Has one trigger type, TRANSMIT_POINT, which starts at 1.
/// </summary>
public enum TRIGGER_TYPE {
	TRANSMIT_POINT = 1,
}
