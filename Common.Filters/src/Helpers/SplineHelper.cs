/*
 * Draws a tone curve through its knots. The knots lie in the unit square, sorted by x; the curve
 * is a natural cubic spline through them, flat at the first knot's height to its left and at the
 * last knot's height to its right, and clamped to 0..1. Between the first and the last knot the
 * input is first reshaped on its relative position by a function, such as the power function of a
 * curve's gray adjuster.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Common.Filters.Helpers
{
    public static class SplineHelper
    {
        /// <summary>
        /// t raised to power; a power of 1 leaves the input as it is.
        /// </summary>
        public static Func<double, double> PowerFunction(double power)
        {
            return t => Math.Pow(t, power);
        }

        /// <summary>
        /// Samples count points (at least two) at evenly spaced x from 0 to 1. Knots that share an
        /// x count once, the last of them.
        /// </summary>
        public static List<Point> CreatePreparedSplineCurve(List<Point> knots, int count, Func<double, double> function)
        {
            List<Point> points = knots.OrderBy(p => p.X).GroupBy(p => p.X).Select(g => g.Last()).ToList();
            double[] secondDerivatives = GetSecondDerivatives(points);
            double black = points[0].X;
            double white = points[points.Count - 1].X;

            List<Point> result = new List<Point>(count);
            for (int i = 0; i < count; i++)
            {
                double x = (double)i / (count - 1);
                double input = x;
                if (x > black && x < white)
                {
                    input = black + (white - black) * function((x - black) / (white - black));
                }

                result.Add(new Point(x, Math.Max(0, Math.Min(1, GetValue(points, secondDerivatives, input)))));
            }

            return result;
        }

        private static double GetValue(List<Point> points, double[] secondDerivatives, double x)
        {
            if (points.Count == 1 || x <= points[0].X)
            {
                return points[0].Y;
            }

            if (x >= points[points.Count - 1].X)
            {
                return points[points.Count - 1].Y;
            }

            int k = 1;
            while (points[k].X < x)
            {
                k++;
            }

            Point left = points[k - 1];
            Point right = points[k];
            double h = right.X - left.X;
            double a = (right.X - x) / h;
            double b = (x - left.X) / h;

            return a * left.Y + b * right.Y
                + ((a * a * a - a) * secondDerivatives[k - 1] + (b * b * b - b) * secondDerivatives[k]) * h * h / 6;
        }

        /// <summary>
        /// Solves the tridiagonal system of a natural spline, whose second derivative is 0 at both
        /// ends.
        /// </summary>
        private static double[] GetSecondDerivatives(List<Point> points)
        {
            int n = points.Count;
            double[] result = new double[n];
            double[] u = new double[n];

            for (int i = 1; i < n - 1; i++)
            {
                double sig = (points[i].X - points[i - 1].X) / (points[i + 1].X - points[i - 1].X);
                double p = sig * result[i - 1] + 2;
                result[i] = (sig - 1) / p;
                u[i] = (points[i + 1].Y - points[i].Y) / (points[i + 1].X - points[i].X)
                       - (points[i].Y - points[i - 1].Y) / (points[i].X - points[i - 1].X);
                u[i] = (6 * u[i] / (points[i + 1].X - points[i - 1].X) - sig * u[i - 1]) / p;
            }

            if (n > 0)
            {
                result[n - 1] = 0;
            }

            for (int k = n - 2; k >= 0; k--)
            {
                result[k] = result[k] * result[k + 1] + u[k];
            }

            return result;
        }
    }
}
