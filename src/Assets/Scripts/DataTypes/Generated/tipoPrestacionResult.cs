/// <summary>
/// Response envelope pairing an error code and message with one tipoPrestacion.
/// </summary>
[System.Serializable]
public class tipoPrestacionResult
{
	public tipoPrestacionResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tipoPrestacion tipoPrestacion { get; set; }
}
