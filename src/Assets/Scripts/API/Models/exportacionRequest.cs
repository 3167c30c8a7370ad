/*
 *	Filepath: Assets/Scripts/API/Models/exportacionRequest.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Members match exportacion except that fechaHora, ordenDesde and ordenHasta are absent, so those
/// values have no place to go when copying between the two types.
/// </summary>
[Serializable]
public class exportacionRequest
{
    public int id { get; set; }
    public string fechaDesde { get; set; }
    public string fechaHasta { get; set; }
    public login login { get; set; }
    public estadoTransaccion estadoTransaccion { get; set; }
    public entidad entidad { get; set; }
    public medico medicoEfector { get; set; }
    public obraSocial obraSocial { get; set; }
    public int cantidadOrdenes { get; set; }
}
