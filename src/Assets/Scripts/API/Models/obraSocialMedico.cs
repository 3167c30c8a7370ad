/*
 *	Filepath: Assets/Scripts/API/Models/obraSocialMedico.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Joins obraSocial, planObraSocial and medico as nested objects; planObraSocial also nests an
/// obraSocial of its own.
/// </summary>
[Serializable]
public class obraSocialMedico
{
    public int id { get; set; }
    public obraSocial obraSocial { get; set; }
    public planObraSocial planObraSocial { get; set; }
    public medico medico { get; set; }
}
