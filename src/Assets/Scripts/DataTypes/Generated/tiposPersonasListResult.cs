/// <summary>
/// Response envelope pairing an error code and message with a tiposPersonasList of records.
/// </summary>
[System.Serializable]
public class tiposPersonasListResult
{
	public tiposPersonasListResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tiposPersonasList tiposPersonas { get; set; }
}
