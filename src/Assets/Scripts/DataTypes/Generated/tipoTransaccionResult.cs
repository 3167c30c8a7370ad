/// <summary>
/// Response envelope pairing an error code and message with one tipoTransaccion record.
/// </summary>
[System.Serializable]
public class tipoTransaccionResult
{
	public tipoTransaccionResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tipoTransaccion tipoTransaccion { get; set; }
}
