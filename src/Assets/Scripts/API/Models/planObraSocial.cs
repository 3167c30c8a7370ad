/*
 *	Filepath: Assets/Scripts/API/Models/planObraSocial.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Nests an obraSocial object; activo stays false when never set, and codigoPlan and nombrePlan are
/// plain strings.
/// </summary>
[Serializable]
public class planObraSocial
{
    public int id { get; set; }
    public obraSocial obraSocial { get; set; }
    public string codigoPlan { get; set; }
    public string nombrePlan { get; set; }
    public bool activo { get; set; }
}
