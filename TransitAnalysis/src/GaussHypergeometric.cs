/*
 * Evaluates the Gauss hypergeometric function 2F1(a, b; c; x) in double precision. hyp2f1 sorts
 * the arguments into cases: exact values, closed forms, terminating polynomials and argument
 * transformations that move x into a range where a series converges well, often recursing into
 * itself with new arguments. The remaining cases go to hyt2f1, which picks between a direct series
 * and transformations about 1 - x, and to hys2f1, which sums the power series term by term and
 * reports an estimated error through its out parameter. hyp2f1ra shifts a large a by an integer
 * with a three-term recurrence. Undefined cases, and error estimates past errorThreshold, give
 * NaN, often with a console message.
 */
using System; 
using MathNet.Numerics; 

namespace TransitAnalysis
{
    /// <summary>
    /// http://www.alglib.net/specialfunctions/gamma/hyp2f1.php
    /// </summary>
    public class GaussHypergeometric
    {
        #region Declaration Section

        /// <summary>
        /// Used to decide whether a double is an integer, by its distance to the rounded value, and
        /// as the relative stopping test of the logarithmic series in hyt2f1.
        /// </summary>
        const double tolerance = 1e-14;
        /// <summary>
        /// Largest accepted error estimate; above it hyp2f1 prints the estimate and returns NaN.
        /// </summary>
        const double errorThreshold = 1e-12;

        /// <summary>
        /// Relative stopping test for the series in hys2f1 and the unit of its error estimate,
        /// which also grows by this amount for each summed term.
        /// </summary>
        const double machinePrecision = 1.3877787807814457e-17;

        #endregion

        /// <summary>
        /// Returns 2F1(a, b; c; x). The checks run in order and the first that applies returns, so
        /// moving a block changes which formula handles overlapping cases, such as a nonpositive
        /// integer a together with x = 1.
        /// </summary>
        public static double hyp2f1(double a, double b, double c, double x)
        {
            double d, e, f, y, z, aa, bbb, cc, hh, ii, jj, kk, mm;
            int n;
            double aint;
            // sa and sb mark a or b as a nonpositive integer, which makes the series a polynomial
            // that ends after finitely many terms; g later marks c - a or c - b the same way.
            bool sa = false, sb = false, g = false;

            // Every term past the first carries a factor of x, so the sum is 1 at x = 0 for any
            // parameters.
            if (x == 0.0)
            {
                return 1.0;
            }

            // d = c - a - b governs the behaviour near x = 1; kk is its nearest integer, and aint
            // and iint are the nearest integers to a and b for the integer tests below.
            d = c - a - b;
            kk = Math.Round(d);
            aint = Math.Round(a);
            double iint = Math.Round(b);
            f = 0.0;
            z = Math.Abs(x);
            e = 1.0 - x;

            if ((a == 0.0 || b == 0.0) && c != 0.0) //c != -n+d only for integers. All we need to check is that c is not zero. 
            {
                // Every term past the first carries a factor a times b, so with either one zero
                // the sum is 1.
                return 1.0;
            }

            // a = -3 sets sa; a = -2.5 and a = 3 do not, since positive integers never terminate
            // the series.
            if (a <= 0.0 && Math.Abs(a - aint) < tolerance)
                sa = true;

            if (b <= 0.0 && Math.Abs(b - iint) < tolerance)
                sb = true;

            /* hypergeometric identity 15.3.3 */
            if (d <= -1 && !(Math.Abs(d - kk) > tolerance && e < 0.0) && !(sa || sb)) //Here, c = a+b-negaInt
            {
                // Uses 2F1(a,b;c;x) = (1 - x)^(c-a-b) 2F1(c-a, c-b; c; x), which turns d into -d,
                // so the recursive call has c - a - b >= 1 and does not come back here. It is
                // skipped for a non-integer d with x > 1, where the power of a negative base is
                // not real, and for terminating series.
                return Math.Pow(e, d) * hyp2f1(c - a, c - b, c, x);
            }

            //If c = 0,-1,-2,...
            if (d <= 0.0 && x == 1.0 && !(sa || sb))
            {
                // At x = 1 with c - a - b <= 0 the sum is not finite, unless it ends after
                // finitely many terms.
                Console.WriteLine("d < 0 && x == 1");
                // At x = 1, e is 0, so d <= -1 has already taken the identity above; this return
                // covers -1 < d <= 0.
                return Double.NaN;
            }

            // Inside the unit disk and at x = -1, c equal to b or to a reduces the series to the
            // binomial series, giving (1 - x)^(-a) or (1 - x)^(-b).
            if (z < 1 || x == -1.0)
            {
                if (Math.Abs(b - c) < tolerance)
                { // c = b special case
                    y = Math.Pow(e, -a);
                    if (f > errorThreshold)
                    {
                        Console.WriteLine("Error threshold exceeded; error = " + f.ToString());
                        return Double.NaN;
                    }
                    return y;
                }
                else if (Math.Abs(a - c) < tolerance)
                { // c = a case
                    y = Math.Pow(e, -b);
                    if (f > errorThreshold)
                    {
                        Console.WriteLine("Error threshold exceeded; error = " + f.ToString());
                        return Double.NaN;
                    }
                    return y;
                }
            }

            if (c <= 0.0)
            {
                // A nonpositive integer c makes a denominator (c)_n zero. The value exists only if
                // a or b is a nonpositive integer above c, so the series stops first: c = -3 with
                // a = -2 ends after the x^2 term, before (c)_4 = 0.
                cc = Math.Round(c);
                if (Math.Abs(c - cc) < tolerance) // c = -n
                {
                    if (sa && aint > cc) /* function is defined for this parameter */
                    {
                        y = hyt2f1(a, b, c, x, out f);
                        if (f > errorThreshold)
                        {
                            Console.WriteLine("Error threshold exceeded; error = " + f.ToString());
                            return Double.NaN;
                        }
                        return y;
                    }
                    else if (sb && iint > cc) { /* function is defined, i.e., a or b in (-1,-2,-3,...) */
                        y = hyt2f1(a, b, c, x, out f);
                        if (f > errorThreshold)
                        {
                            Console.WriteLine("Error threshold exceeded; error = " + f.ToString());
                            return Double.NaN;
                        }
                        return y;
                    }
                    // Any other nonpositive integer c leaves a zero denominator under a nonzero
                    // term.
                    return Double.NaN;
                }
            }

            if (sa || sb) // See discussion at the beginning of section 15.4 of A&S.
            {
                y = hyt2f1(a, b, c, x, out f); // Terminates if a or b = 0, -1, -2, etc.
                if (f > errorThreshold)
                {
                    Console.WriteLine("Error threshold exceeded; error = " + f.ToString());
                    return Double.NaN;
                }
                return y;
            }

            // The 1/x transformation below needs Gamma(b - a) and Gamma(a - b), which have poles
            // when b - a is an integer, so that case falls through to the x < -1 branch.
            mm = Math.Abs(b - a);
            if (x < -2.0 && Math.Abs(mm - Math.Round(mm)) > tolerance) // (1m - x)^(-r)...
            {
                // Maps x < -2 to 1/x in (-0.5, 0), where both recursive series converge quickly;
                // each is scaled by (-x)^(-a) or (-x)^(-b) and by a Gamma ratio. Example: x = -4
                // evaluates both series at -0.25.
                hh = hyp2f1(a, 1.0 - c + a, 1.0 - b + a, 1.0 / x);
                ii = hyp2f1(b, 1.0 - c + b, 1.0 - a + b, 1.0 / x);
                hh *= Math.Pow(-x, -a);
                ii *= Math.Pow(-x, -b);
                // mm and e are reused to hold Gamma(c) and the first Gamma ratio.
                mm = SpecialFunctions.Gamma(c);
                e = mm * SpecialFunctions.Gamma(b - a) / (SpecialFunctions.Gamma(b) * SpecialFunctions.Gamma(c - a));
                y = mm * SpecialFunctions.Gamma(a - b) / (SpecialFunctions.Gamma(a) * SpecialFunctions.Gamma(c - b));
                return e * hh + y * ii;
            }
            else if (x < -1.0)
            {
                // Pfaff transformation to x/(x - 1), which lies in [0.5, 1) for x < -1: x = -3
                // gives 0.75. The parameter of smaller magnitude stays in the power and the first
                // slot.
                if (Math.Abs(a) < Math.Abs(b))
                {
                    return Math.Pow(e, -a) * hyp2f1(a, c - b, c, x / (x - 1));
                }
                else
                {
                    /* 2F1(a, b; c; z) = (1 - z)^(c-a-b) 2F1(c-a, c-b; c; z) */
                    return Math.Pow(e, -b) * hyp2f1(b, c - a, c, x / (x - 1));
                }
            }

            // Every x below -1 has returned above, so |x| > 1 here means x > 1, where the power
            // series does not converge.
            if (z > 1.0)
            {
                Console.WriteLine("Series diverges");
                return Double.NaN;
            }

            // g marks c - a or c - b as a nonpositive integer, so 2F1(c-a, c-b; c; x) terminates.
            aa = c - a;
            aint = Math.Round(aa);
            if (aint <= 0 && Math.Abs(aa - aint) < tolerance) // negative, represents an integer?
                g = true;

            bbb = c - b;
            iint = Math.Round(bbb);
            if (iint <= 0 && Math.Abs(bbb - iint) < tolerance)
                g = true;

            kk = Math.Round(d); //This helps from c = A + B - intneg (see bottom right of 2nd page of algorithm description)
            // At |x| = 1 the value exists only in some cases: for x = 1, a terminating transformed
            // series or Gauss's sum Gamma(c)Gamma(c-a-b)/(Gamma(c-a)Gamma(c-b)); for x = -1, d >
            // -1.
            if (Math.Abs(z - 1.0) < tolerance) /* |x| == 1.0 */
            {
                if (x > 0.0)
                {
                    if (g)
                    { // This says: is f "finite"? g = true: f is finite. f = false: f is not finite
                        if (d >= 0)
                        {
                            // The transformed series is finite here, and its factor (1 - x)^d is
                            // 0^d, which is 1 for d = 0 and 0 for d > 0.
                            y = Math.Pow(e, d) * hys2f1(c - a, c - b, c, x, out f);
                            if (f > errorThreshold)
                            {
                                Console.WriteLine("Error threshold exceeded; error = " + f.ToString());
                                return Double.NaN;
                            }
                            return y;
                        }
                        else
                        {
                            return Double.NaN;
                        }
                    }
                    else
                    {
                        if (d <= 0.0)
                        {
                            return Double.NaN;
                        }
                        // Gauss's sum, defined only for d > 0 because Gamma(d) has poles at 0 and
                        // the negative integers.
                        y = SpecialFunctions.Gamma(c) * SpecialFunctions.Gamma(d) / (SpecialFunctions.Gamma(aa) * SpecialFunctions.Gamma(bbb));
                        if (f > errorThreshold)
                        {
                            Console.WriteLine("Error threshold exceeded; error = " + f.ToString());
                            return Double.NaN;
                        }
                        return y;
                    }
                }
                else
                {
                    // At x = -1, d > -1 falls through to the series sums below.
                    if (d <= -1.0)
                    {
                        return Double.NaN;
                    }
                }
            }

            /* series summation for predetermined number of terms */
            if (d < 0.0)
            {
                // With d < 0 the series near x = 1 converges slowly; the direct attempt is kept
                // when its error estimate is below errorThreshold.
                y = hyt2f1(a, b, c, x, out f);
                if (f < errorThreshold)
                {
                    return y;
                }
                else
                {
                    f = 0.0;
                    // Otherwise c is raised by n = 2 - round(d), so both recursive calls have c -
                    // a - b above 1, and a contiguous relation steps c back down. Example: d =
                    // -2.3 gives n = 4, calls at c + 4 and c + 5, and four steps reach c.
                    int dInt = (int)kk;
                    n = 2 - dInt;
                    aa = c + n;
                    hh = hyp2f1(a, b, aa, x);
                    ii = hyp2f1(a, b, aa + 1, x);
                    jj = a + b + 1;
                    for (int i = 0; i < n; i++)
                    {
                        bbb = aa - 1;
                        // Contiguous relation giving 2F1 at aa - 1 from the values at aa and aa +
                        // 1; hh and ii then shift so the next step uses the two newest values.
                        y = (aa * (bbb - (2.0 * aa - jj) * x) * hh + (aa - a) * (aa - b) * x * ii) /
                        (aa * bbb * e);
                        aa = bbb;
                        ii = hh;
                        hh = y;
                    }
                    if (f > errorThreshold)
                    {
                        Console.WriteLine("Error threshold exceeded; error = " + f.ToString());
                        return Double.NaN;
                    }
                    return y;
                }
            }
            else if (g)
            {
                // Terminating transformed series times (1 - x)^d, used when c - a or c - b is a
                // nonpositive integer.
                y = Math.Pow(e, d) * hys2f1(c - a, c - b, c, x, out f);
                if (f > errorThreshold)
                {
                    Console.WriteLine("Error threshold exceeded; error = " + f.ToString());
                    return Double.NaN;
                }
                return y;
            }
            else
            {
                // Remaining case, d >= 0 and |x| <= 1: hyt2f1 picks the series or a
                // transformation.
                y = hyt2f1(a, b, c, x, out f);
                if (f > errorThreshold)
                {
                    Console.WriteLine("Error threshold exceeded; error = " + f.ToString());
                    return Double.NaN;
                }
                return y;
            }
        }

        /// <summary>
        /// Sums 2F1 once hyp2f1 has removed the special cases, writing the error estimate to loss.
        /// x below -0.5 goes through a Pfaff transformation, x above 0.9 through the 1 - x
        /// transformations, and the rest straight to hys2f1; terminating a or b skip both
        /// transformations.
        /// </summary>
        private static double hyt2f1(double a, double b, double c, double x, out double loss)
        {
            double f, h, p, s, t, w, d, e, ia, ib, j, y, kk, hh, ii;
            int i, n, aint, iint;
            bool sa = false, sb = false;

            aint = (int)(Math.Round(a));
            iint = (int)(Math.Round(b));

            if (a <= 0.0 && Math.Abs(a - aint) < tolerance) // negative, represents an integer?
                sa = true;


            if (b <= 0.0 && Math.Abs(b - iint) < tolerance) // negative, represents an integer?
                sb = true;


            f = 0.0;
            p = 1.0 - x;
            // Pfaff transformation to -x/(1 - x), in (1/3, 1/2] for x in [-1, -0.5): x = -1 gives
            // 0.5. The smaller of a and b stays in the first slot.
            if (x < -.5 && !(sa || sb))
            {

                if (b > a)
                {
                    y = Math.Pow(p, -a) * hys2f1(a, c - b, c, -x / p, out f);
                }
                else
                {
                    y = Math.Pow(p, -b) * hys2f1(c - a, b, c, -x / p, out f);
                }
            }
            else
            {
                // j = c - a - b, and d is its distance from the nearest integer kk; an integer j
                // hits the Gamma(j) and Gamma(-j) poles of the 1 - x formula, so it takes the
                // logarithmic series instead.
                j = c - a - b;
                kk = Math.Round(j);
                d = Math.Abs(j - kk);

                if (x > 0.9 && !(sa || sb))
                {
                    /*  Try the power series first */
                    if (d > tolerance)
                    {
                        // The direct series is tried first; if its error estimate is not below
                        // errorThreshold, 2F1 is rebuilt from two series in 1 - x, which is under
                        // 0.1 here, weighted by Gamma ratios.
                        y = hys2f1(a, b, c, x, out f);
                        if (!(f < errorThreshold))
                        {
                            /* Apply the power-series technique */
                            hh = hys2f1(a, b, 1.0 - j, p, out f);
                            hh *= SpecialFunctions.Gamma(j) / (SpecialFunctions.Gamma(c - a) * SpecialFunctions.Gamma(c - b));

                            ii = Math.Pow(p, j) * hys2f1(c - a, c - b, j + 1, p, out loss);
                            ii *= SpecialFunctions.Gamma(-j) / (SpecialFunctions.Gamma(a) * SpecialFunctions.Gamma(b));
                            y = hh + ii;
                            // The error adds the second series' loss and machinePrecision times
                            // the larger term over the sum, which grows when the two terms cancel;
                            // Gamma(c), common to both, is applied once after.
                            hh = Math.Abs(hh);
                            ii = Math.Abs(ii);
                            if (hh > ii) { ii = hh; }
                            f += loss + machinePrecision * ii / y;
                            y *= SpecialFunctions.Gamma(c);
                        }
                    }
                    else
                    {
                        // For integer j, t = |j| and n = |kk|, and ia or ib carries j onto the
                        // side the formula needs. Example: j = 2 gives t = 2, ia = 2, ib = 0; j =
                        // -2 gives t = 2, ia = 0, ib = -2.
                        if (kk >= 0.0)
                        {
                            t = j;
                            ia = j;
                            ib = 0.0;
                            n = (int)kk;
                        }
                        else
                        {
                            t = -j;
                            ia = 0.0;
                            ib = j;
                            n = (int)(-kk);
                        }

                        s = Math.Log(p);

                        // First term of the digamma-weighted series in 1 - x; each pass adds the
                        // next term, updating the coefficient e by ratios instead of new Gamma
                        // calls, until a term falls below tolerance relative to the sum.
                        y = SpecialFunctions.DiGamma(1.0) + SpecialFunctions.DiGamma(1.0 + t) - SpecialFunctions.DiGamma(a + ia) - SpecialFunctions.DiGamma(b + ia) - s;
                        y /= SpecialFunctions.Gamma(t + 1.0);
                        e = (a + ia) * (b + ia) * p / SpecialFunctions.Gamma(t + 2.0);
                        i = 1;
                        do
                        {
                            w = SpecialFunctions.DiGamma(1 + (double)i) + SpecialFunctions.DiGamma(1.0 + (double)i + t) - SpecialFunctions.DiGamma(a + (double)i + ia) - SpecialFunctions.DiGamma(b + (double)i + ia) - s;
                            h = e * w;
                            y += h;
                            e *= p * (a + (double)i + ia) / (i + 1);
                            e *= (b + (double)i + ia) / (i + 1 + t);
                            i++;
                        } while (Math.Abs(h / y) > tolerance);

                        // For j = 0 only the logarithmic series contributes, scaled by
                        // Gamma(c)/(Gamma(a)Gamma(b)).
                        if (kk == 0.0)
                        {
                            y *= SpecialFunctions.Gamma(c) / (SpecialFunctions.Gamma(a) * SpecialFunctions.Gamma(b));
                        }
                        else
                        {
                            // j is reused as the finite sum: 1 for n = 1, plus n - 1 further terms
                            // built by ratios otherwise.
                            j = 1.0;
                            if (n == 1)
                            {
                            }
                            else
                            {

                                i = 0;
                                e = 1.0;
                                for (int z = 1; z < n; z++)
                                {
                                    w = 1.0 - t + i;
                                    e *= (p * (a + i + ib)) * (b + i + ib) / w;
                                    i++;
                                    e /= i;
                                    j += e;
                                }
                            }

                            e = SpecialFunctions.Gamma(c);
                            j *= SpecialFunctions.Gamma(t) * e / (SpecialFunctions.Gamma(a + ia) * SpecialFunctions.Gamma(b + ia));

                            y *= e / (SpecialFunctions.Gamma(a + ib) * SpecialFunctions.Gamma(b + ib));
                            // Odd n flips the sign of the logarithmic part.
                            if ((n & 1) != 0)
                            {
                                y = -y;
                            }


                            // (1 - x)^kk multiplies the logarithmic part for positive kk and the
                            // finite part for negative kk.
                            h = Math.Pow(p, kk);

                            if (kk > 0.0)
                            {
                                y *= h;
                            }
                            else
                            {
                                j *= h;
                            }

                            y += j;
                        }
                    }
                }
                else
                {
                    /* series summation for predetermined number of terms */
                    y = hys2f1(a, b, c, x, out f);
                }
            }

            // The integer-j branch calls no series, so f keeps its starting 0 there.
            loss = f;

            return (y);
        }

        /// <summary>
        /// Sums the power series, getting each term from the last by the ratio
        /// (a+r)(b+r)x/((c+r)(r+1)), and stops when a term falls below machinePrecision relative to
        /// the sum.
        /// </summary>
        private static double hys2f1(double a, double b, double c, double x, out double loss)
        {
            double e, p, s; 
            // After this swap |a| >= |b|; a nonpositive integer b of smaller magnitude is then
            // moved into a, so the test below looks at the terminating parameter.
            if (Math.Abs(b) > Math.Abs(a))
            {
                e = b; b = a; a = e;
            }

            int n;
            double y, hv, h, t, r, kh, w;
            int ib = (int)(Math.Round(a));

            int iint = (int)(Math.Round(b));
            if (Math.Abs(b - iint) < tolerance && iint <= 0 && Math.Abs(b) < Math.Abs(a))
            {
                e = b; b = a; a = e;
            }

            // A large |a| far from c is handed to hyp2f1ra, which reaches a by recurrence from a
            // nearby starting value.
            if (Math.Abs(a) > Math.Abs(c) + 1 && Math.Abs(c - a) > 2.0 && Math.Abs(a) > 2.0)
            {
                return hyp2f1ra(a, b, c, x, out loss);
            }

            n = 0;
            loss = 0.0;
            e = a;
            p = b;
            s = c;
            y = 1.0;
            hv = 1.0;
            r = 0.0;

            do
            {


                // s stays equal to c throughout the loop, so this returns NaN with loss 1.0
                // whenever c is near 0.
                if (Math.Abs(s) < tolerance)
                {
                    loss = 1.0; // error reached
                    return Double.NaN;
                }

                kh = r + 1.0;
                // r counts the terms summed so far; between these steps it briefly holds |hv| to
                // update the largest term in loss.
                hv *= (e + r) * (p + r) * x / ((s + r) * kh);
                y += hv;
                r = Math.Abs(hv);
                if (r > loss)
                    loss = r;
                r = kh;

                // After 10000 terms the partial sum is returned with loss 1.0, far above
                // errorThreshold.
                if ((n += 1) > 10000)
                {
                    loss = 1.0;
                    return y;
                }

            } while (Math.Abs(hv / y) > machinePrecision);

            // A sum of exactly 0 can only come from a series that ended, so it has no relative
            // error to estimate.
            loss = (y == 0.0 ? 0.0 : machinePrecision * loss / Math.Abs(y)) + machinePrecision * n;

            return y;


            //End of main algorithm.
        }

        /// <summary>
        /// http://www.alglib.net/specialfunctions/gamma/hyp2f1.php
        /// </summary>
        private static double hyp2f1ra(double a, double b, double c, double x, out double loss)
        {
            double f0, p1, p2, t, w;
            int k, n;

            // n is chosen so t = a - n lies near c when a and c share a sign, or near 0 otherwise.
            // Example: a = 12.3, c = 1.5 gives n = 11, direct sums at 1.3 and 2.3, then ten
            // recurrence steps up to 12.3.
            if ((a < 0.0 && c < 0.0) || (a >= 0.0 && c >= 0.0))
            {
                n = (int)Math.Round(a - c);
            }
            else
            {
                n = (int)Math.Round(a);
            }

            t = a - n;
            loss = 0.0;

            double tloss;

            if (n < 0)
            {
                f0 = 0.0;
                p1 = hys2f1(t, b, c, x, out tloss);
                // loss collects only the two direct sums; the recurrence steps add nothing to it.
                loss += tloss;
                w = hys2f1(t - 1, b, c, x, out tloss);
                loss += tloss;

                t -= 1.0;

                for (k = 1; k < (-n); k++)
                {
                    f0 = p1;
                    p1 = w;
                    // Downward recurrence in a: from the values at t + 1 and t it gives the value
                    // at t - 1.
                    w = -(2 * t - c - t * x + b * x) / (c - t) * p1 - t * (x - 1) / (c - t) * f0;
                    t -= 1.0;
                }
            }
            else
            {
                f0 = 0.0;
                p1 = hys2f1(t, b, c, x, out tloss);
                loss += tloss;
                w = hys2f1(t + 1.0, b, c, x, out tloss);
                loss += tloss;

                t += 1.0;

                for (k = 1; k < (n); k++)
                {
                    f0 = p1;
                    p1 = w;
                    // Upward form of the same relation: the values at t - 1 and t give the value
                    // at t + 1.
                    w = -((2.0 * t - c - t * x + b * x) * p1 + (c - t) * f0) / (t * (x - 1.0));
                    t += 1.0;
                }
            }

            return w;
            //End of main algorithm.
        }
    }
}
