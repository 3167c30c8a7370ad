/*
 *	Filepath: Assets/Scripts/API/Models/prestacion.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Nests obraSocial, planObraSocial, tipoPrestacion and subCodigoPrestacion objects; the amount and
/// both percentages are floats, and gravado and activo are bools.
/// </summary>
[Serializable]
public class prestacion
{
    public int id { get; set; }
    public obraSocial obraSocial { get; set; }
    public planObraSocial planObraSocial { get; set; }
    public tipoPrestacion tipoPrestacion { get; set; }
    public subCodigoPrestacion subCodigoPrestacion { get; set; }
    public string codigoPrestacion { get; set; }
    public string descripcionPrestacion { get; set; }
    public float importePrestacion { get; set; }
    public float porcentajeCoseguro { get; set; }
    public float porcentajeIncremento { get; set; }
    /// <summary>
    /// A bool here, while obraSocial.gravada is a char and orden.gravada is a char?.
    /// </summary>
    public bool gravado { get; set; }
    public bool activo { get; set; }
}
