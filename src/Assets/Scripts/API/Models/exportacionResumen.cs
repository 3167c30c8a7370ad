/*
 *	Filepath: Assets/Scripts/API/Models/exportacionResumen.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

[Serializable]
public class exportacionResumen
{
    /// <summary>
    /// Order count for one obraSocial; cantidad defaults to 0 when it is absent.
    /// </summary>
    public obraSocial obraSocial { get; set; }
    public int cantidad { get; set; }
}
