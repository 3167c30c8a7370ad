/// <summary>
/// Response envelope pairing an error code and message with a tiposDocumentosList of records.
/// </summary>
[System.Serializable]
public class tiposDocumentosListResult
{
	public tiposDocumentosListResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tiposDocumentosList tiposDocumentos { get; set; }
}
