/*
 * Resizes multi-channel images held as arrays of plane[x, y] samples. Resample converts each
 * channel to doubles, runs ResampleAxis across x to the target width and then across y to the
 * target height, and rounds the result back into clamped ushorts. ResampleAxis maps each output
 * sample to a centre in input coordinates. It then weights the neighbouring inputs with GetValue,
 * the kernel of the current Filter, over the radius that GetSupport gives.
 */
using System;

namespace DeckDesigner
{
    /// <summary>
    /// Resizes images given as one plane of samples a channel, plane[x, y], with a separable
    /// filter: first along the rows, then along the columns.
    /// </summary>
    public class ResamplingService
    {
        /// <summary>
        /// Box is used until Filter is set, which makes each output the mean of the inputs its
        /// window covers.
        /// </summary>
        private ResamplingFilters filter = ResamplingFilters.Box;

        public ResamplingFilters Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        public ushort[][,] Resample(ushort[][,] input, int width, int height)
        {
            ushort[][,] output = new ushort[input.Length][,];
            // Channels, alpha included, are filtered independently and in the same way. The output
            // has as many planes as the input, each width by height.
            for (int c = 0; c < input.Length; c++)
            {
                int w = input[c].GetLength(0);
                int h = input[c].GetLength(1);
                // Working in doubles carries the row pass into the column pass unrounded, so each
                // sample is rounded only once.
                double[,] plane = new double[w, h];
                for (int x = 0; x < w; x++)
                    for (int y = 0; y < h; y++)
                        plane[x, y] = input[c][x, y];

                // After the row pass the plane is width by h, so the column pass runs over the new
                // number of columns.
                plane = ResampleAxis(plane, width, true);
                plane = ResampleAxis(plane, height, false);

                output[c] = new ushort[width, height];
                for (int x = 0; x < width; x++)
                    for (int y = 0; y < height; y++)
                        output[c][x, y] = (ushort)Math.Max(0, Math.Min(ushort.MaxValue, Math.Round(plane[x, y])));
            }
            return output;
        }

        /// <summary>
        /// Resamples one axis to the given size. Each output sample is the weighted sum of the input
        /// samples within the filter's support about its centre; the support widens by the factor
        /// of a reduction, and the weights are made to sum to one.
        /// </summary>
        private double[,] ResampleAxis(double[,] plane, int size, bool alongX)
        {
            // An axis with no input samples and a size above 0 leaves weights empty, and the
            // nearest-sample step then indexes outside it.
            int oldSize = plane.GetLength(alongX ? 0 : 1);
            int other = plane.GetLength(alongX ? 1 : 0);
            double scale = (double)size / oldSize;
            // stretch is 1 when enlarging. When reducing it equals scale, which both widens
            // support and compresses the kernel argument in the weights below.
            double stretch = Math.Min(scale, 1.0);
            // Example: Lanczos3 halving a row gives a support of 3 / 0.5 = 6 input samples on each
            // side of the centre.
            double support = GetSupport() / stretch;
            double[,] result = alongX ? new double[size, other] : new double[other, size];

            for (int i = 0; i < size; i++)
            {
                // Output sample i is mapped to input coordinates by pixel centres. Halving 4
                // samples to 2 with Box gives scale 0.5, and for i = 0 the centre is 0.5 / 0.5 -
                // 0.5 = 0.5 with support 1, so the window is 0 to 2. The Box weights at |j - 0.5|
                // * 0.5 are then 1, 1 and 0, and the output is the mean of inputs 0 and 1.
                double centre = (i + 0.5) / scale - 0.5;
                // Near the edges the window is cut to valid indices rather than padded.
                int left = Math.Max(0, (int)Math.Floor(centre - support));
                int right = Math.Min(oldSize - 1, (int)Math.Ceiling(centre + support));
                double[] weights = new double[right - left + 1];
                double total = 0;
                for (int j = left; j <= right; j++)
                {
                    weights[j - left] = GetValue((j - centre) * stretch);
                    total += weights[j - left];
                }
                // When every weight is zero, as for a filter GetValue has no case for, the output
                // copies the input nearest the centre, held inside the window.
                if (total == 0)
                {
                    int nearest = Math.Max(left, Math.Min(right, (int)Math.Round(centre)));
                    weights[nearest - left] = total = 1;
                }
                for (int k = 0; k < other; k++)
                {
                    double sum = 0;
                    for (int j = left; j <= right; j++)
                    {
                        sum += weights[j - left] * (alongX ? plane[j, k] : plane[k, j]);
                    }
                    // Dividing by total makes the weights sum to one, so a flat input stays flat
                    // even where the window was cut at an edge.
                    if (alongX)
                        result[i, k] = sum / total;
                    else
                        result[k, i] = sum / total;
                }
            }
            return result;
        }

        /// <summary>
        /// Gives the radius in input samples at scale 1, matching where GetValue reaches zero for
        /// each named filter. Any other filter, such as Triangle, Hermite or Cosine, gets 1.
        /// </summary>
        private double GetSupport()
        {
            switch (filter)
            {
                case ResamplingFilters.Box: return 0.5;
                case ResamplingFilters.Bell:
                case ResamplingFilters.Quadratic:
                case ResamplingFilters.QuadraticBSpline: return 1.5;
                case ResamplingFilters.CubicBSpline:
                case ResamplingFilters.Mitchell:
                case ResamplingFilters.CatmullRom: return 2;
                case ResamplingFilters.Lanczos3:
                case ResamplingFilters.CubicConvolution: return 3;
                case ResamplingFilters.Lanczos8: return 8;
                default: return 1;
            }
        }

        /// <summary>
        /// Returns the kernel value at distance x from the centre, made symmetric by the absolute
        /// value. A filter with no case returns 0.
        /// </summary>
        private double GetValue(double x)
        {
            x = Math.Abs(x);
            switch (filter)
            {
                case ResamplingFilters.Box:
                    return x <= 0.5 ? 1 : 0;
                case ResamplingFilters.Triangle:
                    return x < 1 ? 1 - x : 0;
                case ResamplingFilters.Hermite:
                    return x < 1 ? (2 * x - 3) * x * x + 1 : 0;
                case ResamplingFilters.Bell:
                    if (x < 0.5) return 0.75 - x * x;
                    return x < 1.5 ? 0.5 * (x - 1.5) * (x - 1.5) : 0;
                case ResamplingFilters.CubicBSpline:
                    if (x < 1) return (0.5 * x - 1) * x * x + 2.0 / 3;
                    return x < 2 ? (2 - x) * (2 - x) * (2 - x) / 6 : 0;
                case ResamplingFilters.Lanczos3:
                    return x < 3 ? Sinc(x) * Sinc(x / 3) : 0;
                case ResamplingFilters.Lanczos8:
                    return x < 8 ? Sinc(x) * Sinc(x / 8) : 0;
                case ResamplingFilters.Mitchell:
                    // Mitchell uses b = c = 1/3 and CatmullRom uses b = 0, c = 0.5. CatmullRom is
                    // 1 at 0 and 0 at 1 and 2, so at scale 1 it passes samples through unchanged.
                    return Cubic(x, 1.0 / 3, 1.0 / 3);
                case ResamplingFilters.CatmullRom:
                    return Cubic(x, 0, 0.5);
                case ResamplingFilters.Cosine:
                    return x < 1 ? (Math.Cos(x * Math.PI) + 1) / 2 : 0;
                case ResamplingFilters.Quadratic:
                    if (x < 0.5) return -2 * x * x + 1;
                    return x < 1.5 ? x * x - 2.5 * x + 1.5 : 0;
                case ResamplingFilters.QuadraticBSpline:
                    if (x < 0.5) return -x * x + 0.75;
                    return x < 1.5 ? 0.5 * x * x - 1.5 * x + 1.125 : 0;
                case ResamplingFilters.CubicConvolution:
                    if (x < 1) return (4.0 / 3 * x - 7.0 / 3) * x * x + 1;
                    if (x < 2) return ((-7.0 / 12 * x + 3) * x - 59.0 / 12) * x + 2.5;
                    return x < 3 ? ((1.0 / 12 * x - 2.0 / 3) * x + 1.75) * x - 1.5 : 0;
            }
            return 0;
        }

        private static double Sinc(double x)
        {
            // sin(pi x)/(pi x) is given its limit of 1 at 0, which avoids dividing by zero.
            if (x == 0)
                return 1;
            x *= Math.PI;
            return Math.Sin(x) / x;
        }

        /// <summary>
        /// The cubic filters of Mitchell and Netravali with parameters b and c.
        /// </summary>
        private static double Cubic(double x, double b, double c)
        {
            if (x < 1)
                return ((12 - 9 * b - 6 * c) * x * x * x + (-18 + 12 * b + 6 * c) * x * x + (6 - 2 * b)) / 6;
            if (x < 2)
                return ((-b - 6 * c) * x * x * x + (6 * b + 30 * c) * x * x + (-12 * b - 48 * c) * x + (8 * b + 24 * c)) / 6;
            return 0;
        }
    }
}
