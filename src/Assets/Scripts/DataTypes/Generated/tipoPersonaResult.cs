/// <summary>
/// Response envelope pairing an error code and message with one tipoPersona.
/// </summary>
[System.Serializable]
public class tipoPersonaResult
{
	public tipoPersonaResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tipoPersona tipoPersona { get; set; }
}
