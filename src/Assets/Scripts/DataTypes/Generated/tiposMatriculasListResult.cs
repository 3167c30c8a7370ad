/// <summary>
/// Response envelope pairing an error code and message with a tiposMatriculasList of records.
/// </summary>
[System.Serializable]
public class tiposMatriculasListResult
{
	public tiposMatriculasListResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tiposMatriculasList tiposMatriculas { get; set; }
}
