/*
 *	Filepath: Assets/Scripts/API/Models/tipoDocumento.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Id with code and description strings; afiliado and medico each nest one beside a separate
/// numeroDocumento string.
/// </summary>
[Serializable]
public class tipoDocumento
{
    public int id { get; set; }
    public string codigoTipoDocumento { get; set; }
    public string descripcionTipoDocumento { get; set; }
}
