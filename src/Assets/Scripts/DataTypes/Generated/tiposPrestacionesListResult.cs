/// <summary>
/// Response envelope pairing an error code and message with a tiposPrestacionesList of records.
/// </summary>
[System.Serializable]
public class tiposPrestacionesListResult
{
	public tiposPrestacionesListResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tiposPrestacionesList tiposPrestaciones { get; set; }
}
