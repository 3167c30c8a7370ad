/// <summary>
/// Deserialized record holding a numeric id, a code and description text.
/// </summary>
[System.Serializable]
public class tipoPersona
{
	public tipoPersona()
	{
	}
	
	public int id { get; set; }
	public string codigoTipoPersona { get; set; }
	public string descripcionTipoPersona { get; set; }
}
