using System;

namespace NORTEZA.Progress
{
	/// <summary>
	/// Interface that defines how class provides updates to any long running function it calls.
	/// </summary>
	public interface IProgressCallback
	{
		/// <summary>
		/// Change the text that describes what is currently happening.
		/// For example... "Copying File X to Y."
		/// </summary>
		/// <param name="text">Descriptive text</param>
		void SetText(string text);

		/// <summary>
		/// Called to inform user of progress in long running action.
		/// </summary>
		/// <param name="val">Progress position</param>
		void StepTo(int val);

		/// <summary>
		/// Called to indicate a certain amount of progress has been made.
		/// </summary>
		/// <param name="val">Amount of progress made</param>
		void Increment(int val);

		/// <summary>
		/// Inform caller that a long running action should be aborted.
		/// </summary>
		bool IsAborting { get; }

		/// <summary>
		/// Initialize progress.  Call before any other members.
		/// </summary>
		/// <param name="minimum">Minimum value</param>
		/// <param name="maximum">Maximum value</param>
		void Begin(int minimum, int maximum);

		/// <summary>
		/// Initialize progress.  Call before any other members.
		/// </summary>
		void Begin();

		/// <summary>
		/// Change the progress range.
		/// </summary>
		/// <param name="minimum">minimum value</param>
		/// <param name="maximum">maximum value</param>
		void SetRange(int minimum, int maximum);

		/// <summary>
		/// Clean-up.  This MUST be the last method called!
		/// </summary>
		void End();
	}
}
