/*
 * Keeps a running record of failed attempts for a retry loop and turns it into one exception when
 * retrying ends. A caller reports each failure through AddError, asks the derived policy's
 * CanRetry whether to go on, and calls Wait before the next try; on giving up it throws what
 * GetError returns. The attempt count and the two lists of errors and UTC times grow together, one
 * entry per failure. Reset clears all three so one policy object can serve another operation.
 * RetryFailedException copies that record into arrays, and its ToString prints each failure with
 * its time.
 */
using System;
using System.Collections;
using System.Text;

namespace Zennotia.CalApp.Common
{
	/// <summary>
	/// Represents a base class for defining retry policies
	/// </summary>
	public abstract class  RetryPolicy
	{
		/// <summary>
		/// The number of trials on which the operation has been performed
		/// </summary>
		protected int numberOfTrials;
		/// <summary>
		/// Collection for all errors occurred
		/// </summary>
		protected ArrayList allExceptions;
		/// <summary>
		/// Collection for all times of errors
		/// </summary>
		protected ArrayList allFailTimes;

		/// <summary>
		/// Waits the correct time according to the retry policy
		/// </summary>
		public abstract void Wait(); 

		/// <summary>
		/// Called every time the operation fails
		/// </summary>
		/// <returns>True if can try again,otherwise False</returns>
		public abstract bool CanRetry();

		/// <summary>
		/// Resets the policy and all accumulative data
		/// </summary>
		protected RetryPolicy()
		{
			// Running Reset here makes the lists exist before any AddError or GetError call; a
			// derived constructor body runs after this one.
			Reset();
		}

		/// <summary>
		/// Adds an error occurred
		/// </summary>
		public void AddError(Exception e)
		{
			// The count and both lists grow by one together, so the count matches each list's
			// length unless a derived class changes these protected fields; GetError sizes its
			// arrays by that count.
			numberOfTrials++;
			allExceptions.Add(e);
			// Times are stored in UTC, which ToString states in its label.
			allFailTimes.Add(DateTime.UtcNow);
		}

		/// <summary>
		/// Resets the accumulative data and the number of trials
		/// </summary>
		public void Reset()
		{
			numberOfTrials = 0;
			allExceptions = new ArrayList();
			allFailTimes = new ArrayList();
		}

		/// <summary>
		/// Gets an exception that should be thrown after the operation fails
		/// </summary>
		/// <returns>An appropriate exception</returns>
		public RetryFailedException GetError()
		{
			return new RetryFailedException(numberOfTrials, allExceptions, allFailTimes);
		}

	}

	/// <summary>
	/// Exception thrown when an operation retry fails
	/// </summary>
	[Serializable]
	public class RetryFailedException : System.Exception
	{
		#region public Members
		/// <summary>
		/// The number of times the operation was tried
		/// </summary>
		public int NumberOfTrial;
		/// <summary>
		/// Array of all errors that occurred.
		/// </summary>
		public Exception[] AllExceptions;
		/// <summary>
		/// Array of all times the errors occurred
		/// </summary>
		public DateTime[] AllFailTimes;
		#endregion
		
		#region Constructors
		/// <summary>
		/// Default constructor for RetryFailedException
		/// </summary>
		public RetryFailedException():base()
		{
			AllExceptions = new Exception[0];
			AllFailTimes = new DateTime[0];
		}

		/// <summary>
		/// Constructor for RetryFailedException
		/// </summary>
		/// <param name="nTrials">Number of times the operation was tried</param>
		/// <param name="exceptions">Array of all errors that occurred</param>
		/// <param name="failTimes">Array of all times the errors occurred</param>
		public RetryFailedException(int nTrials, ArrayList exceptions, ArrayList failTimes):base()
		{
			NumberOfTrial = nTrials;
			// The arrays are sized by the count and filled from the lists, so three failures give
			// two three-element arrays. Copying means later AddError or Reset calls on the policy
			// leave this exception unchanged.
			AllExceptions = new Exception[nTrials];
			AllFailTimes = new DateTime[nTrials];
			exceptions.CopyTo(AllExceptions);
			failTimes.CopyTo(AllFailTimes);
		}
		#endregion
		
		#region ToString Override
		/// <summary>
		/// Returns a string object containing all details about the exception
		/// </summary>
		/// <returns>String representation of the exception</returns>
		public override string  ToString()
		{
			StringBuilder o = new StringBuilder();
			o.Append("Retry failed after " + NumberOfTrial.ToString() + " trials. \n");
			o.Append(base.ToString());
			// Index j reads both arrays, which relies on them having the same length.
			for(int j=0;j<AllExceptions.Length;j++)
			{
				Exception e = AllExceptions[j];
				DateTime time = AllFailTimes[j];
				o.Append("\n------------------------\n");
				// time.ToString formats with the current culture.
				o.Append("Time of fail (UTC): " + time.ToString() + "\n");
				o.Append(e.ToString());
			}
			return o.ToString();
		}
		#endregion
	}
}
