/*
 *	Filepath: Assets/Scripts/API/Models/detalleExportacionesObrasSocialesList.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;
using System.Collections.Generic;


/// <summary>
/// Named subclass of List&lt;detalleExportacionObraSocial&gt; that adds no members; it can be
/// passed wherever that list type is expected.
/// </summary>
[Serializable]
public class detalleExportacionesObrasSocialesList: List<detalleExportacionObraSocial> {}
