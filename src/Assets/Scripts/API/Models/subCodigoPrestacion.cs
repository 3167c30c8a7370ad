/*
 *	Filepath: Assets/Scripts/API/Models/subCodigoPrestacion.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Id with code and description strings; each prestacion nests one as its subCodigoPrestacion.
/// </summary>
[Serializable]
public class subCodigoPrestacion
{
    public int id { get; set; }
    public string codigoSubCodigoPrestacion { get; set; }
    public string descripcionSubCodigoPrestacion { get; set; }
}
