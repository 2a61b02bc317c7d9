/*
 * Binds one numeric property of a target object, through a PropertyDescriptor, to a random search.
 * It holds the starting value, the value in use, the latest guess and the best value seen, and it
 * draws guesses from a normal distribution. StartEdit captures the target's value as initial,
 * current and best. MakeGuess or SetGuess writes a trial value into the target while currentValue
 * keeps the value read just before. AcceptGuess then adopts the trial and recentres the
 * distribution on it, while RestoreValue writes the earlier value back. SetBest records
 * currentValue as best; CommitEdit writes the best value into the target and CancelEdit writes the
 * initial one.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Forms;
using MathNet.Numerics.Random;
using MathNet.Numerics.Distributions;

namespace KepCurve
{
    public class PlanetParameter
    {
        private object target = null;
        private PropertyDescriptor property = null;
        private double initialValue = double.NaN;
        private double minimumValue = double.NaN;
        private double maximumValue = double.NaN;
        private double varianceFromInitial = double.NaN;
        private double currentValue = double.NaN;
        private double guessedValue = double.NaN;
        private double bestValue = double.NaN;
        private Normal distribution = new Normal();

        public PlanetParameter(object target, PropertyDescriptor property, double initialValue, double minimumValue, double maximumValue, double varianceFromInitial)
        {
            this.target = target;
            this.property = property;
            this.initialValue = initialValue;
            this.bestValue = initialValue;
            this.currentValue = initialValue;
            this.guessedValue = initialValue;
            this.minimumValue = minimumValue;
            this.maximumValue = maximumValue;
            this.varianceFromInitial = varianceFromInitial;

            // The target takes the initial value at once. Every later read casts the property's
            // value to double, so the property must hold a double.
            property.SetValue(target, initialValue);

            if (!double.IsNaN(initialValue) && !double.IsNaN(varianceFromInitial))
            {
                // The spread is varianceFromInitial percent of the initial value's size, e.g.
                // initial 2.5 or -2.5 with 10 gives a standard deviation of 0.25. If either value
                // is NaN, the default Normal (mean 0, deviation 1) stays.
                distribution = new Normal(initialValue, Math.Abs(initialValue) * varianceFromInitial / 100);
            }

            if (target == null) { throw new Exception("Object is null"); }
        }

        public PlanetParameter(object target, PlanetParameter param)
        {
            this.target = target;
            this.property = param.property;
            this.initialValue = param.initialValue;
            this.bestValue = param.bestValue;
            this.minimumValue = param.minimumValue;
            this.maximumValue = param.maximumValue;
            this.varianceFromInitial = param.varianceFromInitial;

            // The copy reads its current value from the new target rather than from param, while
            // the best value comes from param. guessedValue stays NaN until the first guess.
            this.currentValue = (double)param.property.GetValue(target);

            if (!double.IsNaN(initialValue) && !double.IsNaN(varianceFromInitial))
            {
                distribution = new Normal(initialValue, Math.Abs(initialValue) * varianceFromInitial / 100);
            }

            if (target == null) { throw new Exception("Object is null"); }
        }

        public string Name {
            get { return property.Name; }
        }
	
        public double Value {
            get { return currentValue; }
        }
	
        public double InitialValue {
            get { return initialValue; }
        }
	
        public double BestValue {
            get { return bestValue; }
        }
	
        public double MinimumValue {
            get { return minimumValue; }
            set { minimumValue = value; }
        }
	
        public double MaximumValue {
            get { return maximumValue; }
            set { maximumValue = value; }
        }
	
        public double GuessedValue {
            get { return guessedValue; }
        }
	
        public double Variance {
            get { return varianceFromInitial; }
            set { 
                varianceFromInitial = value;
                // Changing the percentage recentres the distribution on initialValue, not on the
                // value last accepted, so it replaces the centre set by AcceptGuess.
                distribution = new Normal(initialValue, Math.Abs(initialValue) * varianceFromInitial / 100);
            }
        }

        public void SaveValue()
        {
            // SaveValue and GetValue both refresh currentValue from the target; GetValue also
            // returns it.
            currentValue = (double)property.GetValue(target);
        }

        public void SetValue(double value)
        {
            currentValue = value;
            property.SetValue(target, currentValue);
        }

        public void SetBest()
        {
            bestValue = currentValue;
        }

        public double GetValue()
        {
            currentValue = (double)property.GetValue(target);
            return currentValue;
        }

        public void RestoreValue()
        {
            // Writes back currentValue, which after MakeGuess or SetGuess is the value read just
            // before the trial value was written.
            property.SetValue(target, currentValue);
        }

        public void AcceptGuess()
        {
            currentValue = guessedValue;
            property.SetValue(target, currentValue);
            // Recentre on the accepted value so later guesses walk from there; the spread scales
            // with its size, e.g. 3.0 or -3.0 at 10 percent gives 0.3.
            distribution = new Normal(currentValue, Math.Abs(currentValue) * varianceFromInitial / 100);
        }

        public void SetGuess(double value)
        {
            currentValue = (double)property.GetValue(target);
            guessedValue = value;
            property.SetValue(target, guessedValue);
        }

        public void MakeGuess()
        {
            // make a guess from the distribution untill the guess is within the min and max bounds
            double guess = distribution.Sample();
            int tryCount = 0;
            // A NaN bound never rejects a sample, because comparisons with NaN are false. With NaN
            // min and max, the first sample is kept.
            while (guess < minimumValue || guess > maximumValue)
            {
                // make another guess and try again
                guess = distribution.Sample();

                tryCount++;
                // The first sample is followed by at most 1001 resamples. Once more than 1000
                // resamples have been taken, an exception ends the search.
                if (tryCount > 1000)
                {
                    throw new Exception("Failed to make guess!");
                }
            }

            // have a value save the current value and set the guessed value
            currentValue = (double)property.GetValue(target);
            property.SetValue(target, guess);
            guessedValue = guess;
        }

        public void StartEdit()
        {
            // Takes the baseline from the target itself, so any value set on the target since
            // construction becomes the new initial and best value.
            initialValue = (double)property.GetValue(target);
            currentValue = initialValue;
            bestValue = initialValue;
        }

        public void CancelEdit()
        {
            property.SetValue(target, initialValue);
        }

        public void CommitEdit()
        {
            // Makes the best value the baseline for the next edit. The distribution keeps the
            // centre it had before.
            initialValue = bestValue;
            currentValue = bestValue;
            property.SetValue(target, initialValue);
        }
    }
}
