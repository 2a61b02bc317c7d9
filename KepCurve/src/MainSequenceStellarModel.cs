/*
 * Derives a main-sequence model for a star by placing it between two adjacent rows of a built-in
 * parameter table and interpolating every column linearly between them. Each constructor installs
 * that table as the base model's parameters and then picks one input. The input is the proposal's
 * Kepler temperature, a temperature averaged from whichever SDSS g-based colours are usable, or
 * the intrinsic J−K colour. J−K is either turned into a temperature or, outside a fixed range,
 * matched directly against each row's JH plus HK. The chosen value sets minIndex, maxIndex and
 * fraction, which CalculateModel reads to fill the model entry and the two bracketing classes.
 * Radius is derived on demand from LogG and the interpolated mass, and two series trace the table
 * for plotting.
 */
using System;
using System.Collections.Generic;

namespace KepCurve
{
    /// <summary>
    /// Each calculation leaves its result in the minIndex, maxIndex, fraction, model, minClass and
    /// maxClass fields shared with the base class, so whichever calculation runs last decides what
    /// the model reports.
    /// </summary>
    public class MainSequenceStellarModel : StellarModel
    {
        List<Isochrone> baseIsochrone = new List<Isochrone>() { new Isochrone(1.50, 7506.2, 0.85, 4.22, 2.6, 0.032, -0.022, -0.111),
			new Isochrone(1.46, 7409.2, 0.81, 4.23, 2.7, 0.051, 0.007, -0.076),
			new Isochrone(1.43, 7306.3, 0.76, 4.24, 2.8, 0.070, 0.038, -0.039),
			new Isochrone(1.40, 7200.2, 0.72, 4.25, 2.9, 0.091, 0.069, -0.000),
			new Isochrone(1.37, 7091.8, 0.68, 4.25, 3.0, 0.113, 0.102, 0.039),
			new Isochrone(1.35, 6992.9, 0.64, 4.26, 3.1, 0.133, 0.132, 0.076),
			new Isochrone(1.32, 6902.5, 0.59, 4.27, 3.2, 0.152, 0.160, 0.111),
			new Isochrone(1.30, 6817.8, 0.55, 4.29, 3.3, 0.169, 0.187, 0.143),
			new Isochrone(1.27, 6737.8, 0.51, 4.30, 3.4, 0.186, 0.212, 0.175),
			new Isochrone(1.25, 6662.9, 0.47, 4.31, 3.5, 0.203, 0.236, 0.204),
			new Isochrone(1.22, 6592.6, 0.43, 4.33, 3.6, 0.218, 0.259, 0.232),
			new Isochrone(1.20, 6524.8, 0.39, 4.34, 3.7, 0.234, 0.281, 0.259),
			new Isochrone(1.18, 6458.9, 0.34, 4.36, 3.8, 0.249, 0.304, 0.286),
			new Isochrone(1.16, 6394.6, 0.30, 4.37, 3.9, 0.265, 0.326, 0.313),
			new Isochrone(1.14, 6332.4, 0.26, 4.39, 4.0, 0.280, 0.347, 0.339),
			new Isochrone(1.12, 6271.2, 0.22, 4.41, 4.1, 0.295, 0.369, 0.366),
			new Isochrone(1.10, 6210.7, 0.18, 4.42, 4.2, 0.310, 0.391, 0.392),
			new Isochrone(1.08, 6151.0, 0.14, 4.44, 4.3, 0.326, 0.413, 0.418),
			new Isochrone(1.06, 6092.1, 0.10, 4.45, 4.4, 0.341, 0.434, 0.445),
			new Isochrone(1.04, 6033.6, 0.06, 4.47, 4.5, 0.357, 0.457, 0.472),
			new Isochrone(1.02, 5975.0, 0.02, 4.49, 4.6, 0.373, 0.479, 0.498),
			new Isochrone(1.00, 5915.8, -0.02, 4.50, 4.7, 0.389, 0.501, 0.524),
			new Isochrone(0.98, 5855.5, -0.06, 4.51, 4.8, 0.406, 0.524, 0.550),
			new Isochrone(0.96, 5793.9, -0.10, 4.53, 4.9, 0.423, 0.548, 0.579),
			new Isochrone(0.95, 5731.4, -0.14, 4.54, 5.0, 0.441, 0.573, 0.609),
			new Isochrone(0.93, 5669.8, -0.18, 4.55, 5.1, 0.460, 0.598, 0.640),
			new Isochrone(0.91, 5606.9, -0.22, 4.56, 5.2, 0.479, 0.625, 0.672),
			new Isochrone(0.90, 5538.8, -0.26, 4.57, 5.3, 0.500, 0.655, 0.709),
			new Isochrone(0.88, 5472.0, -0.29, 4.58, 5.4, 0.522, 0.686, 0.747),
			new Isochrone(0.86, 5406.0, -0.33, 4.59, 5.5, 0.545, 0.717, 0.785),
			new Isochrone(0.85, 5340.0, -0.37, 4.60, 5.6, 0.568, 0.750, 0.826),
			new Isochrone(0.83, 5273.8, -0.41, 4.61, 5.7, 0.593, 0.785, 0.869),
			new Isochrone(0.82, 5207.7, -0.44, 4.61, 5.8, 0.619, 0.822, 0.914),
			new Isochrone(0.81, 5142.1, -0.48, 4.62, 5.9, 0.647, 0.861, 0.961),
			new Isochrone(0.79, 5077.2, -0.51, 4.63, 6.0, 0.676, 0.901, 1.010),
			new Isochrone(0.78, 5013.1, -0.55, 4.63, 6.1, 0.707, 0.943, 1.061),
			new Isochrone(0.77, 4949.9, -0.58, 4.64, 6.2, 0.739, 0.987, 1.115),
			new Isochrone(0.75, 4887.6, -0.62, 4.64, 6.3, 0.773, 1.034, 1.170),
			new Isochrone(0.74, 4826.3, -0.65, 4.65, 6.4, 0.808, 1.082, 1.228),
			new Isochrone(0.73, 4766.1, -0.68, 4.65, 6.5, 0.846, 1.132, 1.288),
			new Isochrone(0.72, 4707.4, -0.72, 4.66, 6.6, 0.885, 1.185, 1.350),
			new Isochrone(0.71, 4650.3, -0.75, 4.66, 6.7, 0.926, 1.239, 1.414),
			new Isochrone(0.70, 4595.1, -0.78, 4.66, 6.8, 0.967, 1.295, 1.479),
			new Isochrone(0.69, 4541.8, -0.81, 4.67, 6.9, 1.007, 1.350, 1.544),
			new Isochrone(0.68, 4490.6, -0.84, 4.67, 7.0, 1.047, 1.406, 1.610),
			new Isochrone(0.67, 4441.5, -0.87, 4.68, 7.1, 1.084, 1.461, 1.675),
			new Isochrone(0.66, 4394.5, -0.90, 4.68, 7.2, 1.121, 1.515, 1.740),
			new Isochrone(0.65, 4349.3, -0.93, 4.69, 7.3, 1.155, 1.568, 1.804),
			new Isochrone(0.64, 4306.0, -0.96, 4.69, 7.4, 1.188, 1.619, 1.867),
			new Isochrone(0.63, 4264.4, -0.99, 4.70, 7.5, 1.218, 1.670, 1.928),
			new Isochrone(0.62, 4224.3, -1.02, 4.70, 7.6, 1.247, 1.719, 1.989),
			new Isochrone(0.61, 4185.9, -1.04, 4.71, 7.7, 1.273, 1.766, 2.048),
			new Isochrone(0.60, 4148.9, -1.07, 4.71, 7.8, 1.298, 1.812, 2.105),
			new Isochrone(0.59, 4113.7, -1.10, 4.72, 7.9, 1.320, 1.856, 2.160),
			new Isochrone(0.58, 4079.8, -1.13, 4.73, 8.0, 1.340, 1.898, 2.213),
			new Isochrone(0.58, 4047.1, -1.16, 4.74, 8.1, 1.358, 1.939, 2.265) };

        #region Main sequence colours and effective temperatures
        /// <summary>
        /// The temperature searches below expect Teff to fall from each row to the next and stop at
        /// the first cooler row, so a row placed out of that order would end them early. double.NaN
        /// marks a value a row does not have: the searches skip such rows, and a column that is NaN
        /// in either bracketing row interpolates to NaN.
        /// </summary>
        List<BVentry> mainSequenceParameters = new List<BVentry>() {new BVentry("O9V",34000,4.531,-3.16,-4.2,4.81,-1.114,-0.311,-0.369,-1.000,-0.164,-0.071,double.NaN,21.0,6.6,-0.128,-3.44,-3.2,-7.29),
new BVentry("O9.5V",32000,4.504,-3.02,-4.0,4.7,-1.087,-0.305,-0.361,-0.977,-0.161,-0.069,double.NaN,20.0,6.7,-0.125,-3.25,-3.02,-7.02),
new BVentry("B0V",31500,4.498,-2.99,-3.9,4.65,-1.07,-0.300,-0.355,-0.961,-0.159,-0.068,double.NaN,18.0,6.8,-0.121,-3.17,-2.94,-6.89),
new BVentry("B0.5V",28000,4.447,-2.79,-3.7,4.49,-1.026,-0.295,-0.338,-0.913,-0.153,-0.063,double.NaN,15.0,6.9,-0.120,-3.00,-2.79,-6.49),
new BVentry("B1V",25800,4.412,-2.57,-2.8,4.05,-0.995,-0.278,-0.325,-0.874,-0.147,-0.058,double.NaN,12.0,7.0,-0.114,-2.13,-1.93,-5.37),
new BVentry("B1.5V",24800,4.394,-2.39,-2.6,3.89,-0.91,-0.250,-0.281,-0.751,-0.132,-0.047,double.NaN,10.0,7.1,-0.105,-2.03,-1.85,-4.99),
new BVentry("B2V",20600,4.314,-2.02,-1.7,3.38,-0.79,-0.210,-0.230,-0.604,-0.113,-0.032,0.036,7.4,7.2,-0.096,-1.24,-1.10,-3.71),
new BVentry("B2.5V",18500,4.267,-1.75,-1.3,3.10,-0.732,-0.193,-0.210,-0.547,-0.105,-0.026,0.036,6.1,7.3,-0.090,-0.88,-0.75,-3.02),
new BVentry("B3V",17000,4.230,-1.54,-1.1,2.99,-0.673,-0.178,-0.192,-0.494,-0.099,-0.021,0.036,5.6,7.4,-0.085,-0.73,-0.61,-2.68),
new BVentry("B4V",16700,4.223,-1.49,-0.8,2.81,-0.619,-0.165,-0.176,-0.449,-0.093,-0.017,0.036,5.2,7.5,-0.081,-0.46,-0.35,-2.29),
new BVentry("B5V",15700,4.196,-1.33,-0.7,2.71,-0.581,-0.156,-0.165,-0.419,-0.089,-0.014,0.035,4.8,7.7,-0.075,-0.38,-0.28,-2.03),
new BVentry("B6V",14500,4.162,-1.12,-0.5,2.54,-0.504,-0.140,-0.145,-0.360,-0.081,-0.008,0.035,4.2,7.8,-0.068,-0.23,-0.14,-1.62),
new BVentry("B7V",14000,4.146,-1.03,-0.4,2.47,-0.459,-0.128,-0.133,-0.326,-0.077,-0.004,0.035,4.0,7.9,-0.061,-0.16,-0.07,-1.42),
new BVentry("B8V",12500,4.097,-0.75,-0.1,2.24,-0.364,-0.109,-0.108,-0.255,-0.068,0.003,0.034,3.5,8.1,-0.049,0.09,0.16,-0.83),
new BVentry("B9V",10700,4.029,-0.40,0.5,1.86,-0.200,-0.070,-0.061,-0.121,-0.050,0.016,0.032,2.9,8.3,-0.035,0.59,0.62,0.04),
new BVentry("B9.5V",10400,4.017,-0.34,0.8,1.71,-0.130,-0.050,-0.035,-0.048,-0.044,0.021,0.031,2.6,8.4,-0.026,0.83,0.85,0.42),
new BVentry("A0V",9700,3.987,-0.20,1.11,1.52,-0.005,0.000,0.004,0.042,-0.032,0.028,0.030,2.3,8.5,0.000,1.06,1.07,0.94),
new BVentry("A1V",9200,3.964,-0.11,1.34,1.41,0.033,0.043,0.044,0.101,-0.024,0.031,0.030,2.2,8.6,0.017,1.25,1.24,1.23),
new BVentry("A2V",8760,3.943,-0.05,1.48,1.32,0.063,0.074,0.092,0.192,-0.009,0.034,0.029,2.0,8.7,0.038,1.31,1.29,1.43),
new BVentry("A3V",8550,3.932,-0.02,1.55,1.28,0.077,0.090,0.110,0.231,-0.001,0.035,0.029,1.99,8.7,0.055,1.35,1.32,1.53),
new BVentry("A4V",8270,3.918,0.00,1.76,1.20,0.097,0.140,0.165,0.355,0.022,0.037,0.029,1.9,8.8,0.071,1.46,1.41,1.76),
new BVentry("A5V",8080,3.907,0.01,1.84,1.16,0.100,0.160,0.187,0.404,0.032,0.038,0.029,1.85,8.8,0.090,1.51,1.44,1.85),
new BVentry("A6V",8000,3.903,0.02,1.89,1.14,0.098,0.170,0.198,0.429,0.036,0.038,0.029,1.83,8.9,0.099,1.54,1.46,1.91),
new BVentry("A7V",7800,3.892,0.04,2.07,1.05,0.091,0.210,0.242,0.528,0.055,0.040,0.029,1.74,8.9,0.107,1.64,1.54,2.11),
new BVentry("A8V",7500,3.875,0.04,2.29,0.96,0.082,0.253,0.291,0.632,0.077,0.043,0.028,1.65,9.0,0.132,1.78,1.66,2.33),
new BVentry("A9V",7440,3.872,0.04,2.30,0.96,0.080,0.255,0.294,0.638,0.078,0.043,0.028,1.65,9.0,0.145,1.78,1.66,2.34),
new BVentry("F0V",7200,3.857,0.03,2.49,0.88,0.053,0.294,0.339,0.732,0.098,0.045,0.028,1.58,9.1,0.158,1.90,1.76,2.52),
new BVentry("F1V",7030,3.847,0.03,2.79,0.77,0.021,0.334,0.385,0.828,0.119,0.047,0.028,1.50,9.1,0.204,2.13,1.96,2.82),
new BVentry("F2V",6810,3.833,0.02,2.99,0.70,-0.008,0.374,0.432,0.925,0.140,0.050,0.028,1.44,9.2,0.250,2.26,2.07,3.01),
new BVentry("F3V",6720,3.827,0.01,3.08,0.67,-0.016,0.389,0.449,0.961,0.147,0.051,0.028,1.42,9.2,0.263,2.32,2.12,3.09),
new BVentry("F4V",6640,3.822,0.00,3.23,0.61,-0.026,0.412,0.476,1.017,0.159,0.052,0.028,1.37,9.2,0.277,2.42,2.21,3.23),
new BVentry("F5V",6510,3.814,0.00,3.40,0.54,-0.029,0.438,0.506,1.079,0.173,0.054,0.028,1.32,9.3,0.290,2.55,2.32,3.40),
new BVentry("F6V",6340,3.802,-0.01,3.70,0.42,-0.021,0.484,0.553,1.185,0.199,0.057,0.028,1.25,9.4,0.317,2.77,2.52,3.69),
new BVentry("F7V",6240,3.795,-0.02,3.87,0.36,-0.012,0.510,0.579,1.244,0.213,0.060,0.027,1.21,9.5,0.332,2.90,2.63,3.85),
new BVentry("F8V",6150,3.789,-0.03,4.01,0.31,0.000,0.530,0.599,1.290,0.225,0.061,0.027,1.18,9.6,0.350,3.01,2.72,3.98),
new BVentry("F9V",6040,3.781,-0.04,4.15,0.25,0.014,0.552,0.620,1.340,0.237,0.063,0.027,1.14,9.7,0.378,3.11,2.81,4.11),
new BVentry("G0V",5940,3.774,-0.05,4.39,0.16,0.049,0.588,0.656,1.421,0.258,0.066,0.027,1.09,9.7,double.NaN,3.29,2.97,4.34),
new BVentry("G1V",5880,3.769,-0.06,4.50,0.12,0.067,0.604,0.672,1.458,0.267,0.068,0.027,1.07,9.8,double.NaN,3.38,3.04,4.44),
new BVentry("G2V",5780,3.762,-0.07,4.74,0.03,0.120,0.642,0.706,1.545,0.288,0.072,0.028,1.02,9.8,double.NaN,3.56,3.20,4.67),
new BVentry("G3V",5700,3.756,-0.08,4.86,-0.01,0.152,0.661,0.722,1.590,0.299,0.074,0.028,1.00,double.NaN,double.NaN,3.64,3.27,4.78),
new BVentry("G4V",5640,3.751,-0.10,4.94,-0.04,0.175,0.674,0.733,1.621,0.307,0.075,0.028,0.99,double.NaN,double.NaN,3.70,3.32,4.84),
new BVentry("G5V",5620,3.750,-0.10,4.98,-0.06,0.185,0.680,0.738,1.635,0.310,0.076,0.028,0.98,double.NaN,double.NaN,3.73,3.35,4.88),
new BVentry("G6V",5580,3.747,-0.11,5.13,-0.11,0.229,0.704,0.759,1.693,0.324,0.079,0.028,0.97,double.NaN,double.NaN,3.84,3.44,5.02),
new BVentry("G7V",5520,3.742,-0.12,5.18,-0.13,0.243,0.713,0.766,1.712,0.329,0.080,0.028,0.96,double.NaN,double.NaN,3.88,3.47,5.06),
new BVentry("G8V",5490,3.740,-0.13,5.32,-0.18,0.284,0.737,0.786,1.768,0.342,0.082,0.028,0.94,double.NaN,double.NaN,3.98,3.55,5.19),
new BVentry("G9V",5340,3.728,-0.17,5.55,-0.26,0.358,0.777,0.820,1.861,0.365,0.087,0.029,0.91,double.NaN,double.NaN,4.14,3.69,5.38),
new BVentry("K0V",5260,3.721,-0.19,5.76,-0.33,0.436,0.816,0.853,1.953,0.387,0.091,0.030,0.89,double.NaN,double.NaN,4.29,3.81,5.57),
new BVentry("K1V",5170,3.713,-0.22,5.91,-0.38,0.502,0.847,0.883,2.034,0.405,0.094,0.030,0.86,double.NaN,double.NaN,4.47,3.97,5.78),
new BVentry("K2V",5040,3.702,-0.27,6.19,-0.47,0.600,0.893,0.929,2.155,0.432,0.099,0.031,0.85,double.NaN,double.NaN,4.57,4.04,5.92),
new BVentry("K3V",4810,3.682,-0.38,6.57,-0.58,0.801,0.990,1.025,2.410,0.490,0.110,0.034,0.81,double.NaN,double.NaN,4.76,4.16,6.19),
new BVentry("K4V",4600,3.663,-0.52,7.04,-0.71,1.004,1.100,1.190,2.733,0.544,0.125,0.039,0.78,double.NaN,double.NaN,4.98,4.31,6.52),
new BVentry("K5V",4500,3.653,-0.59,7.25,-0.77,1.056,1.134,1.246,2.835,0.560,0.130,0.041,0.75,double.NaN,double.NaN,5.11,4.42,6.66),
new BVentry("K6V",4300,3.633,-0.73,7.88,-0.96,1.199,1.257,1.448,3.190,0.605,0.151,0.051,0.70,double.NaN,double.NaN,5.45,4.69,7.15),
new BVentry("K7V",4000,3.602,-1.00,8.30,-1.04,1.222,1.336,1.574,3.407,0.623,0.168,0.061,0.64,double.NaN,double.NaN,5.68,4.89,7.30),
new BVentry("K8V",3960,3.598,-1.03,8.60,-1.14,1.213,1.382,1.671,3.554,0.630,0.181,0.069,0.62,double.NaN,double.NaN,5.86,5.05,7.57),
new BVentry("K9V",3860,3.587,-1.14,8.96,-1.25,1.198,1.418,1.802,3.728,0.624,0.197,0.081,0.60,double.NaN,double.NaN,6.05,5.23,7.82),
new BVentry("M0V",3810,3.581,-1.19,9.10,-1.28,1.190,1.431,1.848,3.790,0.622,0.203,0.086,0.58,double.NaN,double.NaN,6.14,5.31,7.91),
new BVentry("M1V",3640,3.561,-1.41,9.80,-1.49,1.171,1.484,2.075,4.099,0.608,0.227,0.104,0.52,double.NaN,double.NaN,6.54,5.70,8.39),
new BVentry("M2V",3500,3.544,-1.53,10.19,-1.57,1.170,1.503,2.191,4.265,0.598,0.236,0.110,0.48,double.NaN,double.NaN,6.76,5.93,8.66),
new BVentry("M3V",3280,3.516,-1.99,11.16,-1.77,1.183,1.553,2.459,4.660,0.576,0.255,0.124,0.36,double.NaN,double.NaN,7.33,6.50,9.17),
new BVentry("M4V",3080,3.489,-2.33,12.60,-2.21,1.215,1.658,2.825,5.240,0.557,0.282,0.138,0.24,double.NaN,double.NaN,8.20,7.36,10.27),
new BVentry("M5V",2870,3.458,-2.91,14.30,-2.66,1.433,1.874,3.277,5.942,0.580,0.311,double.NaN,0.15,double.NaN,double.NaN,9.25,8.36,11.39),
new BVentry("M6V",2700,3.431,-3.49,16.88,-3.46,double.NaN,2.031,4.114,7.300,0.605,0.352,double.NaN,0.10,double.NaN,double.NaN,10.54,9.58,13.39),
new BVentry("M7V",2500,3.398,-4.27,17.75,-3.50,double.NaN,2.119,4.544,8.053,0.613,0.386,double.NaN,0.098,double.NaN,double.NaN,10.7,9.7,13.48),
new BVentry("M8V",2440,3.387,-4.51,18.75,-3.80,double.NaN,2.197,4.571,8.714,0.675,0.446,double.NaN,0.082,double.NaN,double.NaN,11.16,10.04,14.24),
new BVentry("M9V",2320,3.365,-4.98,19.26,-3.82,double.NaN,2.200,4.577,8.847,0.749,0.481,double.NaN,0.065,double.NaN,double.NaN,11.64,10.41,14.28),
new BVentry("L0V",2230,3.348,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,4.600,double.NaN,0.790,0.500,double.NaN,double.NaN,double.NaN,double.NaN,11.67,10.38,double.NaN),
new BVentry("L1V",2200,3.342,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,4.800,double.NaN,0.800,0.540,double.NaN,double.NaN,double.NaN,double.NaN,12.37,11.03,double.NaN),
new BVentry("L2V",2190,3.340,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,4.900,double.NaN,0.870,0.570,double.NaN,double.NaN,double.NaN,double.NaN,12.61,11.17,double.NaN),
new BVentry("L3V",1920,3.283,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,5.000,double.NaN,0.970,0.630,double.NaN,double.NaN,double.NaN,double.NaN,12.82,11.22,double.NaN),
new BVentry("L4V",1810,3.258,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,5.200,double.NaN,1.040,0.630,double.NaN,double.NaN,double.NaN,double.NaN,13.14,11.47,double.NaN),
new BVentry("L5V",1750,3.243,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,5.600,double.NaN,1.080,0.650,double.NaN,double.NaN,double.NaN,double.NaN,13.55,11.82,double.NaN),
new BVentry("L6V",1670,3.223,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,1.040,0.640,double.NaN,double.NaN,double.NaN,double.NaN,13.95,12.27,double.NaN),
new BVentry("L7V",1590,3.201,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,1.020,0.620,double.NaN,double.NaN,double.NaN,double.NaN,14.26,12.62,double.NaN),
new BVentry("L8V",1430,3.155,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,1.100,0.630,double.NaN,double.NaN,double.NaN,double.NaN,14.43,12.70,double.NaN),
new BVentry("L9V",1400,3.146,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,1.070,0.630,double.NaN,double.NaN,double.NaN,double.NaN,14.44,12.74,double.NaN),
new BVentry("T0V",1370,3.140,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,0.900,0.540,double.NaN,double.NaN,double.NaN,double.NaN,14.34,12.90,double.NaN),
new BVentry("T1V",1325,3.120,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,0.890,0.450,double.NaN,double.NaN,double.NaN,double.NaN,14.21,12.87,double.NaN),
new BVentry("T2V",1280,3.110,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,0.660,0.270,double.NaN,double.NaN,double.NaN,double.NaN,14.12,13.19,double.NaN),
new BVentry("T3V",1240,3.090,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,0.370,0.080,double.NaN,double.NaN,double.NaN,double.NaN,14.14,13.69,double.NaN),
new BVentry("T4V",1205,3.080,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,0.000,-0.190,double.NaN,double.NaN,double.NaN,double.NaN,14.32,14.51,double.NaN),
new BVentry("T4.5V",1185,3.070,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,-0.120,-0.060,double.NaN,double.NaN,double.NaN,double.NaN,14.48,14.66,double.NaN),
new BVentry("T5V",1160,3.060,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,-0.140,-0.080,double.NaN,double.NaN,double.NaN,double.NaN,14.68,14.90,double.NaN),
new BVentry("T5.5V",1055,3.020,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,-0.160,-0.100,double.NaN,double.NaN,double.NaN,double.NaN,14.92,15.18,double.NaN),
new BVentry("T6V",970,3.000,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,-0.310,-0.030,double.NaN,double.NaN,double.NaN,double.NaN,15.20,15.54,double.NaN),
new BVentry("T7V",950,2.980,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,-0.450,0.000,double.NaN,double.NaN,double.NaN,double.NaN,15.91,16.36,double.NaN),
new BVentry("T7.5V",815,2.910,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,-0.440,-0.050,double.NaN,double.NaN,double.NaN,double.NaN,16.36,16.85,double.NaN),
new BVentry("T8V",730,2.880,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,-0.490,-0.050,double.NaN,double.NaN,double.NaN,double.NaN,16.89,17.43,double.NaN),
new BVentry("T9V",555,2.810,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,-0.280,-0.200,double.NaN,double.NaN,double.NaN,double.NaN,18.40,18.88,double.NaN),
new BVentry("T9.5V",500,2.700,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,19.52,double.NaN,double.NaN),
new BVentry("Y0V",350,2.540,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,double.NaN,24.00,double.NaN,double.NaN)};
        #endregion

        /// <summary>
        /// Coefficients, lowest power first, of the fifth-degree polynomial in a colour that the
        /// two-argument TemperatureFromCoefficients evaluates; gr, gi and gz pair with the g minus
        /// r, g minus i and g minus z colours in CalculateGRIZModel.
        /// </summary>
        double[] grCoefficients = new double[] { 0.6676, 0.3434, 0.5851, -0.6919, 0.1445, 0.0594 };
        double[] giCoefficients = new double[] { 0.6888, 0.2012, 0.4518, -0.4871, 0.1926, -0.0256 };
        double[] gzCoefficients = new double[] { 0.7053, 0.2022, 0.2733, -0.2844, 0.1079, -0.0144 };
        /// <summary>
        /// Read only by the three-argument overload, where the six terms are a constant, x, x
        /// squared, x times metallicity, metallicity and metallicity squared, with x the intrinsic
        /// J−K colour.
        /// </summary>
        double[] jkCoefficients = new double[] { 0.6393, 0.6104, 0.0920, -0.0330, 0.0291, 0.0020 };

        /// <summary>
        /// Places the star by proposal.KeplerTemperature through CalculateInitialModel, using
        /// whatever proposal the base constructor leaves in place.
        /// </summary>
        public MainSequenceStellarModel()
        {
            // The Calculate methods read mainSequenceParameters directly; this assignment is what
            // exposes the same table through the base class's modelParameters field.
            modelParameters = mainSequenceParameters;

            CalculateInitialModel();
        }


        /// <summary>
        /// Same as the parameterless form, but the given proposal is handed to the base constructor
        /// before the temperature lookup reads it.
        /// </summary>
        public MainSequenceStellarModel(StellarProposal proposal)
            : base(proposal)
        {
            modelParameters = mainSequenceParameters;

            CalculateInitialModel();
        }


        /// <summary>
        /// The flag picks the colour source: true takes the J−K path, false the SDSS g/r/i/z path,
        /// and the Kepler-temperature model is not computed in either case.
        /// </summary>
        public MainSequenceStellarModel(StellarProposal proposal, bool from2MASSphotometry)
            : base(proposal, from2MASSphotometry)
        {
            modelParameters = mainSequenceParameters;

            if (from2MASSphotometry)
                Calculate2MASSmodel();
            else
                CalculateSDSSmodel();
        }


        /// <summary>
        /// The value of the radius in units of solar radii
        /// </summary>
        public override double Radius
        {
            // Recomputed on every read from the current LogG and model.Msun, so it follows any
            // later change to either.
            get
            {
                return GetRadius();
            }
        }


        /// <summary>
        /// The best estimate of the metallicity of the star; if not given, the supplied Kepler metallicity, otherwise -0.2
        /// </summary>
        public override double Metallicity
        {
            get
            {
                // Preference order: an explicit proposal metallicity, then the Kepler value only
                // when it is present and also flagged as supplied, then the fixed fallback -0.2.
                // NaN, not zero, marks a missing value here.
                if (!double.IsNaN(this.proposal.Metallicity))
                    return this.proposal.Metallicity;
                else if (!double.IsNaN(this.proposal.KeplerMetallicity) && this.proposal.KeplerMetallicitySupplied)
                    return this.proposal.KeplerMetallicity;
                else
                    return -0.2;
            }
        }


        /// <summary>
        /// The chi-squared figure of merit of the fit
        /// </summary>
        public override double ChiSquared
        {
            get
            {
                throw new Exception("Not implemented yet");
            }
        }


        /// <summary>
        /// Calculate the radius of the star
        /// </summary>
        /// <returns>The value of the radius in units of solar radii</returns>
        private double GetRadius()
        {
            // Solves log g = log M − 2 log R + LogGSol for log R. Example: with LogG equal to
            // LogGSol and Msun 4, logRsun = (0 − 0.602) / −2 = 0.301, so the radius is 2; an
            // all-NaN model gives a NaN radius.
            double logRsun = (this.LogG - Math.Log10(model.Msun) - Constants.LogGSol) / -2;

            return Math.Pow(10, logRsun);
        }


        /// <summary>
        /// Evaluates the polynomial in the colour to get theta, converts it to a temperature as
        /// 5040 / theta, then applies the same high-temperature adjustment as the overload below.
        /// </summary>
        private double TemperatureFromCoefficients(double value, double[] coefficients)
        {
            Double a = coefficients[0];
            Double b = coefficients[1] * value;
            Double c = coefficients[2] * value * value;
            Double d = coefficients[3] * value * value * value;
            Double e = coefficients[4] * value * value * value * value;
            Double f = coefficients[5] * value * value * value * value * value;

            Double theta = a + b + c + d + e + f;

            // Example with grCoefficients and a colour of 0.5: theta = 0.6676 + 0.1717 + 0.1463 −
            // 0.0865 + 0.0090 + 0.0019 ≈ 0.9100, so Teff ≈ 5539, below 6000 and returned
            // unchanged.
            Double Teff = 5040 / theta;

            // Results of 6000 and above are pulled down: from 7000 upward by a flat 200, and
            // between 6000 and 7000 by scaling the excess over 6000 by 0.8, so 6500 becomes 6400.
            // The two rules meet at 7000, which maps to 6800 either way, so the output has no
            // jump.
            if (Teff >= 7000) return Teff - 200;
            else if (Teff >= 6000) return 0.8 * (Teff - 6000) + 6000;

            return Teff;
        }

        /// <summary>
        /// Same temperature conversion as the overload above, but the polynomial mixes the colour
        /// with metallicity instead of using higher powers of the colour.
        /// </summary>
        private double TemperatureFromCoefficients(double value, double metallicity, double[] coefficients)
        {
            Double a = coefficients[0];
            Double b = coefficients[1] * value;
            Double c = coefficients[2] * value * value;
            // Cross term of colour and metallicity; with metallicity 0 this and the last two terms
            // vanish, leaving a quadratic in the colour.
            Double d = coefficients[3] * value * metallicity;
            Double e = coefficients[4] * metallicity;
            Double f = coefficients[5] * metallicity * metallicity;

            Double theta = a + b + c + d + e + f;

            // Example with jkCoefficients, J−K 0.5 and metallicity -0.2: theta ≈ 0.6393 + 0.3052 +
            // 0.0230 + 0.0033 − 0.0058 + 0.0001 ≈ 0.9651, giving Teff ≈ 5222.
            Double Teff = 5040 / theta;

            if (Teff >= 7000) return Teff - 200;
            else if (Teff >= 6000) return 0.8 * (Teff - 6000) + 6000;

            return Teff;
        }

        /// <summary>
        /// Linear blend: fraction 0 gives a and 1 gives b, so 0.8 between 5880 and 5780 gives 5800.
        /// Fractions outside 0..1 extrapolate, and a NaN in either value or the fraction gives NaN.
        /// </summary>
        private double Interpolate(double a, double b, double fraction)
        {
            return a + fraction * (b - a);
        }

        /// <summary>
        /// Every column is interpolated linearly between the minIndex and maxIndex rows using the
        /// same fraction. Columns that are NaN in either row come out NaN. Classification is
        /// cleared because an interpolated star has no single class. minClass and maxClass keep the
        /// two bracketing classes instead. A star off the table (an index of -1) gets a model of
        /// NaN columns and no bracketing classes.
        /// </summary>
        private void CalculateModel(double fraction)
        {
            // An index of -1 from any search, including one caused by a NaN input, is caught here
            // before any row is read, so the table is never indexed with a negative value.
            if (minIndex < 0 || maxIndex < 0)
            {
                model = new BVentry("", double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN);
                minClass = maxClass = null;
                return;
            }
            // In the bracketed case the columns are written into the existing model entry rather
            // than a new one. Every column is recomputed from the two rows, so no value from the
            // previous model survives.
            model.Classification = "";
            model.Teff = Interpolate(mainSequenceParameters[minIndex].Teff, mainSequenceParameters[maxIndex].Teff, fraction);
            model.logT = Interpolate(mainSequenceParameters[minIndex].logT, mainSequenceParameters[maxIndex].logT, fraction);
            model.BCv = Interpolate(mainSequenceParameters[minIndex].BCv, mainSequenceParameters[maxIndex].BCv, fraction);
            model.Mv = Interpolate(mainSequenceParameters[minIndex].Mv, mainSequenceParameters[maxIndex].Mv, fraction);
            model.logL = Interpolate(mainSequenceParameters[minIndex].logL, mainSequenceParameters[maxIndex].logL, fraction);
            model.UB = Interpolate(mainSequenceParameters[minIndex].UB, mainSequenceParameters[maxIndex].UB, fraction);
            model.BV = Interpolate(mainSequenceParameters[minIndex].BV, mainSequenceParameters[maxIndex].BV, fraction);
            model.VIc = Interpolate(mainSequenceParameters[minIndex].VIc, mainSequenceParameters[maxIndex].VIc, fraction);
            model.VKs = Interpolate(mainSequenceParameters[minIndex].VKs, mainSequenceParameters[maxIndex].VKs, fraction);
            model.JH = Interpolate(mainSequenceParameters[minIndex].JH, mainSequenceParameters[maxIndex].JH, fraction);
            model.HK = Interpolate(mainSequenceParameters[minIndex].HK, mainSequenceParameters[maxIndex].HK, fraction);
            model.KsW1 = Interpolate(mainSequenceParameters[minIndex].KsW1, mainSequenceParameters[maxIndex].KsW1, fraction);
            model.Msun = Interpolate(mainSequenceParameters[minIndex].Msun, mainSequenceParameters[maxIndex].Msun, fraction);
            model.logAge = Interpolate(mainSequenceParameters[minIndex].logAge, mainSequenceParameters[maxIndex].logAge, fraction);
            model.by = Interpolate(mainSequenceParameters[minIndex].by, mainSequenceParameters[maxIndex].by, fraction);
            model.M_J = Interpolate(mainSequenceParameters[minIndex].M_J, mainSequenceParameters[maxIndex].M_J, fraction);
            model.M_K = Interpolate(mainSequenceParameters[minIndex].M_K, mainSequenceParameters[maxIndex].M_K, fraction);
            model.Mbol = Interpolate(mainSequenceParameters[minIndex].Mbol, mainSequenceParameters[maxIndex].Mbol, fraction);

            // Bracketing classes are built from the two rows' classification strings together with
            // this model.
            minClass = new StellarClass(mainSequenceParameters[minIndex].Classification, this);
            maxClass = new StellarClass(mainSequenceParameters[maxIndex].Classification, this);

        }

        private void Calculate2MASSmodel()
        {
            // Jintrinsic and Kintrinsic come from the base class; their difference is the
            // intrinsic J−K colour that both branches use.
            double jMinusK = Jintrinsic - Kintrinsic;

            // J−K from 0.070 to 0.8 inclusive goes through the colour–temperature polynomial and
            // the temperature search. Anything else goes to the direct J−K table search, including
            // NaN, since both comparisons then fail.
            if (jMinusK >= 0.070 && jMinusK <= 0.8)
            {
                double effectiveTemperature = TemperatureFromCoefficients(jMinusK, this.Metallicity, jkCoefficients);

                this.minIndex = MinIndexFromTemperature(effectiveTemperature);
                this.maxIndex = MaxIndexFromTemperature(effectiveTemperature);

                // A missing bracket turns the matching Teff into NaN and so makes fraction NaN;
                // CalculateModel then ignores the fraction and builds the all-NaN model.
                double minTeff = minIndex < 0 ? double.NaN : mainSequenceParameters[minIndex].Teff;
                double maxTeff = maxIndex < 0 ? double.NaN : mainSequenceParameters[maxIndex].Teff;

                // minIndex is the hotter row and maxIndex the cooler one. Example: 5222 falls
                // between K0V at 5260 and K1V at 5170, so fraction = (5222 − 5260) / (5170 − 5260)
                // ≈ 0.42.
                this.fraction = (effectiveTemperature - minTeff) / (maxTeff - minTeff);

                CalculateModel(fraction);
            }
            else
            {
                // Outside the range the observed J−K is matched against each row's JH plus HK
                // rather than against a temperature.
                this.minIndex = Min2MASSIndexFromJminusK(jMinusK);
                this.maxIndex = Max2MASSIndexFromJminusK(jMinusK);

                double minJK = double.NaN, maxJK = double.NaN;

                if (minIndex >= 0)
                {
                    // A row's J−K is rebuilt as JH plus HK. If either part is NaN in a bracketing
                    // row, the sum is NaN, so fraction and every interpolated column become NaN.
                    minJK = mainSequenceParameters[minIndex].JH + mainSequenceParameters[minIndex].HK;
                }

                if (maxIndex >= 0)
                {
                    maxJK = mainSequenceParameters[maxIndex].JH + mainSequenceParameters[maxIndex].HK;
                }

                // fraction places the observed colour between the two rows' sums: 0 is the
                // minIndex row and 1 the maxIndex row.
                this.fraction = (jMinusK - minJK) / (maxJK - minJK);

                CalculateModel(fraction);
            }

        }

        /// <summary>
        /// Returns one less than the position of the first row whose JH plus HK is known and larger
        /// than jMinusK. The counter advances on every row, NaN ones included, so the result stays
        /// a true table position. The sums need not rise steadily down the table, so the first
        /// qualifying row wins. -1 results when that row is row 0, when no row qualifies, or when
        /// jMinusK is NaN.
        /// </summary>
        private int Min2MASSIndexFromJminusK(double jMinusK)
        {
            int minIndex = -1;
            double entryJminusK;

            foreach (BVentry entry in mainSequenceParameters)
            {
                entryJminusK = entry.JH + entry.HK;

                if (!double.IsNaN(entryJminusK) && jMinusK < entryJminusK) return minIndex;

                minIndex++;
            }

            return -1;
        }

        /// <summary>
        /// Same scan as Min2MASSIndexFromJminusK, but counting from 0 returns the qualifying row
        /// itself. That is exactly one above the minimum index, or -1 when no row qualifies.
        /// </summary>
        private int Max2MASSIndexFromJminusK(double jMinusK)
        {
            int maxIndex = 0;
            double entryJminusK;

            foreach (BVentry entry in mainSequenceParameters)
            {
                entryJminusK = entry.JH + entry.HK;

                if (!double.IsNaN(entryJminusK) && jMinusK < entryJminusK) return maxIndex;

                maxIndex++;
            }

            return -1;
        }

        /// <summary>
        /// Passes the proposal's four SDSS magnitudes on; extinction correction happens inside
        /// CalculateGRIZModel.
        /// </summary>
        private void CalculateSDSSmodel()
        {
            CalculateGRIZModel(this.proposal.SdssGmagnitude, this.proposal.SdssRmagnitude, this.proposal.SdssImagnitude, this.proposal.SdssZmagnitude);
        }

        private void CalculateGRIZModel(double gMagnitude, double rMagnitude, double iMagnitude, double zMagnitude)
        {
            // A colour is usable only when g and its partner are both present; a magnitude of
            // exactly 0 is treated as missing, just like NaN.
            bool grAvailable = !double.IsNaN(gMagnitude) && gMagnitude != 0 && !double.IsNaN(rMagnitude) && rMagnitude != 0;
            bool giAvailable = !double.IsNaN(gMagnitude) && gMagnitude != 0 && !double.IsNaN(iMagnitude) && iMagnitude != 0;
            bool gzAvailable = !double.IsNaN(gMagnitude) && gMagnitude != 0 && !double.IsNaN(zMagnitude) && zMagnitude != 0;

            // All four magnitudes are corrected with the proposal's AvExtinction through the base
            // class helpers, even unusable ones. A corrected r, i or z is read only when its
            // matching flag is set.
            double GintrinsicMagnitude = this.gIntrinsic(gMagnitude, this.proposal.AvExtinction);
            double RintrinsicMagnitude = this.rIntrinsic(rMagnitude, this.proposal.AvExtinction);
            double IintrinsicMagnitude = this.iIntrinsic(iMagnitude, this.proposal.AvExtinction);
            double ZintrinsicMagnitude = this.zIntrinsic(zMagnitude, this.proposal.AvExtinction);

            double effectiveGRtemperature = double.NaN;
            double effectiveGItemperature = double.NaN;
            double effectiveGZtemperature = double.NaN;
            double grDelta = double.NaN;
            double giDelta = double.NaN;
            double gzDelta = double.NaN;

            // Running sum and count of the temperatures from the usable colours, averaged below
            // with equal weight.
            double finalTemperature = 0;
            double finalTemperatureCount = 0;

            double alternative = 0;

            if (grAvailable)
            {
                alternative = TemperatureFromCoefficients(GintrinsicMagnitude - RintrinsicMagnitude + 0.01 + 0.01, this.grCoefficients);

                // g minus r of the corrected magnitudes, converted with grCoefficients; the gi and
                // gz blocks do the same with their own colour and coefficients.
                effectiveGRtemperature = TemperatureFromCoefficients(GintrinsicMagnitude - RintrinsicMagnitude, this.grCoefficients);
                grDelta = Math.Abs(alternative - effectiveGRtemperature);
                finalTemperature += effectiveGRtemperature;
                finalTemperatureCount++;
            }
            if (giAvailable)
            {
                alternative = TemperatureFromCoefficients(GintrinsicMagnitude - IintrinsicMagnitude + 0.01 + 0.01, this.giCoefficients);

                effectiveGItemperature = TemperatureFromCoefficients(GintrinsicMagnitude - IintrinsicMagnitude, this.giCoefficients);
                giDelta = Math.Abs(alternative - effectiveGItemperature);
                finalTemperature += effectiveGItemperature;
                finalTemperatureCount++;
            }
            if (gzAvailable)
            {
                alternative = TemperatureFromCoefficients(GintrinsicMagnitude - ZintrinsicMagnitude + 0.01 + 0.03, this.gzCoefficients);

                effectiveGZtemperature = TemperatureFromCoefficients(GintrinsicMagnitude - ZintrinsicMagnitude, this.gzCoefficients);
                gzDelta = Math.Abs(alternative - effectiveGZtemperature);
                finalTemperature += effectiveGZtemperature;
                finalTemperatureCount++;
            }

            // The count check prevents a division by zero. With no usable colour the method
            // returns without touching minIndex, maxIndex, fraction or the model.
            if (finalTemperatureCount > 0)
            {
                // Example: 5600 from g minus r and 5700 from g minus i average to 5650. That falls
                // between G3V at 5700 (minIndex) and G4V at 5640 (maxIndex), so fraction = (5650 −
                // 5700) / (5640 − 5700) ≈ 0.833.
                finalTemperature /= finalTemperatureCount;

                this.minIndex = MinIndexFromTemperature(finalTemperature);
                this.maxIndex = MaxIndexFromTemperature(finalTemperature);

                double minTeff = minIndex < 0 ? double.NaN : mainSequenceParameters[minIndex].Teff;
                double maxTeff = maxIndex < 0 ? double.NaN : mainSequenceParameters[maxIndex].Teff;

                this.fraction = (finalTemperature - minTeff) / (maxTeff - minTeff);

                CalculateModel(fraction);
            }

        }

        /// <summary>
        /// Places the star by the proposal's Kepler temperature alone, with no colour information.
        /// </summary>
        private void CalculateInitialModel()
        {
            double effectiveTemperature = this.proposal.KeplerTemperature;
            this.minIndex = MinIndexFromTemperature(effectiveTemperature);
            this.maxIndex = MaxIndexFromTemperature(effectiveTemperature);

            double minTeff = minIndex < 0 ? double.NaN : mainSequenceParameters[minIndex].Teff;
            double maxTeff = maxIndex < 0 ? double.NaN : mainSequenceParameters[maxIndex].Teff;

            // Example: 5800 falls between G1V at 5880 and G2V at 5780, so fraction = (5800 − 5880)
            // / (5780 − 5880) = 0.8, and the interpolated Teff comes back as 5800.
            this.fraction = (effectiveTemperature - minTeff) / (maxTeff - minTeff);

            CalculateModel(fraction);
        }


        /// <summary>
        /// Find the lower (or equal) index of the parameter table for a given effective temperature
        /// </summary>
        /// <param name="teff">Effective temperature</param>
        /// <returns>Index into the parameter table</returns>
        private int MinIndexFromTemperature(double teff)
        {
            // Scans from the first row and returns the position just before the first row cooler
            // than teff, i.e. the last row at or above it. An exact match is not cooler, so teff
            // 5880 stops at G2V and returns the G1V row, giving fraction 0. A teff hotter than row
            // 0 returns -1. One at or below every row, or NaN, exhausts the loop and also returns
            // -1.
            int minIndex = -1;

            foreach (BVentry entry in mainSequenceParameters)
            {
                if (!double.IsNaN(entry.Teff) && teff > entry.Teff) return minIndex;

                minIndex++;
            }

            return -1;
        }


        /// <summary>
        /// Find the upper (or equal) index of the parameter table for a given effective temperature
        /// </summary>
        /// <param name="teff">Effective temperature</param>
        /// <returns>Index into the parameter table</returns>
        private int MaxIndexFromTemperature(double teff)
        {
            // Starting at 0 instead of -1 makes this return the first cooler row itself. That is
            // one above MinIndexFromTemperature for the same teff, or -1 when no cooler row
            // exists.
            int maxIndex = 0;

            foreach (BVentry entry in mainSequenceParameters)
            {
                if (!double.IsNaN(entry.Teff) && teff > entry.Teff) return maxIndex;

                maxIndex++;
            }

            return -1;

        }


        public override XYSeries HertzsprungRussellSeries()
        {
            XYSeries series = new XYSeries();
            series.XYSeriesType = XYSeriesType.LineWithoutPoints;
            series.Colour = System.Drawing.Color.Red;
            series.LineThickness = 1;

            foreach (BVentry entry in mainSequenceParameters)
            {
                // Only rows with both BV and Mv are plotted, in table order, so the line runs from
                // the first row to the last. Mv is negated so smaller values sit higher on the y
                // axis.
                if (!double.IsNaN(entry.BV) && !double.IsNaN(entry.Mv)) series.Points.Add(new XYPoint(entry.BV, -entry.Mv));
            }
            return series;
        }

        public override XYSeries LowMassHertzsprungRussellSeries()
        {
            XYSeries series = new XYSeries();
            series.XYSeriesType = XYSeriesType.LineWithoutPoints;
            series.Colour = System.Drawing.Color.Red;
            series.LineThickness = 1;
            double entryJminusK;

            foreach (BVentry entry in mainSequenceParameters)
            {
                entryJminusK = entry.JH + entry.HK;

                // Keeps only rows at or below 2440 that have a known JH plus HK, plotting that sum
                // against negated M_J.
                if (!double.IsNaN(entryJminusK) && entry.Teff <= 2440) series.Points.Add(new XYPoint(entryJminusK, -entry.M_J));
            }
            return series;
        }

        /// <summary>
        /// Plain value type: assigning it copies all eight fields, and every field is public and
        /// writable.
        /// </summary>
        public struct Isochrone
        {
            public double Mass;
            public double Teff;
            public double LogL;
            public double LogG;
            public double Mr;
            public double gMinusR;
            public double gMinusI;
            public double gMinusZ;

            /// <summary>
            /// The parameters share the field names, so this. is needed to reach the fields.
            /// </summary>
            public Isochrone(double Mass, double Teff, double LogL, double LogG, double Mr, double gMinusR, double gMinusI, double gMinusZ)
            {
                this.Mass = Mass;
                this.Teff = Teff;
                this.LogL = LogL;
                this.LogG = LogG;
                this.Mr = Mr;
                this.gMinusR = gMinusR;
                this.gMinusI = gMinusI;
                this.gMinusZ = gMinusZ;
            }

        }
    }
}
