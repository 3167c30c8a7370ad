/*
 *	Filepath: Assets/Scripts/API/Models/provincia.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Id with codigoProvincia and descripcionProvincia strings; afiliado, entidad, medico and
/// obraSocial each nest one.
/// </summary>
[Serializable]
public class provincia
{
    public int id { get; set; }
    public string codigoProvincia { get; set; }
    public string descripcionProvincia { get; set; }

}
