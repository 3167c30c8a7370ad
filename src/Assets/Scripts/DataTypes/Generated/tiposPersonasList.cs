/// <summary>
/// Named list of tipoPersona records, so JSON arrays deserialize into it.
/// </summary>
[System.Serializable]
public class tiposPersonasList: System.Collections.Generic.List<tipoPersona>
{
	public tiposPersonasList()
	{
	}
}
