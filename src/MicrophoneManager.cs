/*
 * Starts and stops microphone capture into a looping AudioSource and raises OnUpdate each frame
 * while capture runs. StartListening stores a retry closure and the error callback. A coroutine
 * then stops any earlier capture, checks for devices, picks the device and sample rate, and starts
 * a second coroutine that waits for the recording position to advance before playing. Failures
 * show a confirmation dialog: its answer either calls StartListening again with the same arguments
 * or passes the error to the caller. isInitialized is set only after a successful start, and
 * StopListening resets it.
 */
using System;
using System.Collections;
using System.Threading;
using Functional;
using UnityEngine;
using UnityEngine.Audio;

public class MicrophoneManager : MonoBehaviour
{
	[SerializeField]
	AudioSource audioSource;

	[SerializeField]
	AudioMixerGroup audioMixerGroup;

	[SerializeField]
	MicrophoneStartupWaitType microphoneStartupWaitType = MicrophoneStartupWaitType.WhileTrue;
	
	[SerializeField]
	float microphoneStartTimeout = 5; // seconds

	protected bool isListening;
	protected bool isInitialized;
	protected string activeMicrophoneName;

	protected int inputSampleRate;

	Coroutine startMicrophoneRoutine;
	Action retryStartListening;
	Action<StartListeningError> giveUpOnStartListening;

	public event Action OnUpdate;

	public bool IsListening => isListening;
	public bool IsInitialized => isInitialized;
	public AudioSource AudioSource => audioSource;
	public int InputSampleRate => inputSampleRate;

	public enum MicrophoneStartupWaitType
	{
		Yield,
		ThreadSleep,
		WhileTrue,
	}

	public enum StartListeningError
	{
		ErrorNoPermission,
		ErrorNoMicrophones,
		ErrorTimeout,
	}

	void Awake()
	{
		if (audioSource == null)
		{
			audioSource = GetComponent<AudioSource>();
			if (audioSource == null)
			{
				audioSource = gameObject.AddComponent<AudioSource>();
			}
			audioSource.loop = true;
		}
		
		if (audioMixerGroup != null)
		{
			audioSource.outputAudioMixerGroup = audioMixerGroup;
		}
	}

	/// <summary>
	/// OnUpdate fires only after a successful start and only while not paused.
	/// </summary>
	void Update()
	{
		if (!isInitialized)
		{
			return;
		}

		if (!isListening)
		{
			return;
		}

		OnUpdate?.Invoke();
	}

	public void StartListening(string micName, Action onSuccess, Action<StartListeningError> onContinueWithErrors, int nFramesToDelay = 5)
	{
		// Each call replaces the retry and give-up callbacks, so the error dialog always acts on
		// the most recent request.
		retryStartListening = () => StartListening(micName, onSuccess, onContinueWithErrors, nFramesToDelay);
		giveUpOnStartListening = onContinueWithErrors;
		StartCoroutine(StartListeningRoutine(micName, onSuccess, onContinueWithErrors, nFramesToDelay));
	}

	IEnumerator StartListeningRoutine(string micName, Action onSuccess, Action<StartListeningError> onContinueWithErrors, int nFramesToDelay)
	{
		// Work around for Unity's newly reported "Microphone unable to record with iPhone 7".
		// S4P-227
		Microphone.IsRecording(null);
		yield return null;

		StopListening();

		var devices = Microphone.devices;
		if (devices.Length == 0)
		{
			ShowErrorMessage(StartListeningError.ErrorNoMicrophones);
			yield break;
		}
		
		if (activeMicrophoneName == null || micName != activeMicrophoneName) // We only need to assign this if it's the first time or user has changed it
		{
			// A name that is not among the devices becomes null, which Unity's Microphone treats
			// as the default device.
			activeMicrophoneName = ProcessActiveMicrophone(micName, devices);
			inputSampleRate = CalculateInputSampleRate(activeMicrophoneName);
		}

		startMicrophoneRoutine = StartCoroutine(StartMicrophoneRoutine(micName, onSuccess, nFramesToDelay));
	}

	/// <summary>
	/// Only clears the flag that gates OnUpdate; recording and playback keep running.
	/// </summary>
	public void PauseListening()
	{
		if (!isInitialized)
		{
			return;
		}

		isListening = false;
	}

	public void ResumeListening()
	{
		if (!isInitialized)
		{
			return;
		}

		isListening = true;
	}

	public void StopListening()
	{
		// Cancels a startup coroutine that is still waiting, even before the microphone has been
		// initialized.
		if (startMicrophoneRoutine != null)
		{
			StopCoroutine(startMicrophoneRoutine);
			startMicrophoneRoutine = null;
		}

		if (!isInitialized)
		{
			return;
		}

		Microphone.End(activeMicrophoneName);
		audioSource.Stop();
		audioSource.clip = null;
		isListening = false;
		isInitialized = false;
	}

	void ShowErrorMessage(StartListeningError errorType)
	{
		string text = null;
		switch (errorType)
		{
			case StartListeningError.ErrorNoPermission:
				text = Language.Get("error-no-microphone-permission");
				break;
			case StartListeningError.ErrorNoMicrophones:
				text = Language.Get("error-no-microphones");
				break;
			case StartListeningError.ErrorTimeout:
				text = Language.Get("error-microphone-timeout");
				break;
			default:
				throw new Exception(string.Format("Unknown {0} {1}", errorType.GetType(), errorType));
		}

		text += "\n\n" + Language.Get("question-try-again");
		// Choosing to retry re-runs StartListening with the stored arguments. Declining passes
		// this error to the stored callback.
		ConfirmationDialog.Create(text, () => retryStartListening(), () => giveUpOnStartListening(errorType));
	}

	static string ProcessActiveMicrophone(string micName, string[] microphones)
	{
		if (micName != null && !microphones.Any(mic => micName == mic))
		{
			micName = null;
		}

		return micName;
	}

	static int CalculateInputSampleRate(string micName)
	{
		int minFreq;
		int maxFreq;
		Microphone.GetDeviceCaps(micName, out minFreq, out maxFreq);

		// Starts at 44100 and clamps into the device's range. A minFreq of 48000 gives 48000, a
		// maxFreq of 16000 gives 16000, and a maxFreq of 0 leaves 44100.
		int rate = 44100;
		if (minFreq > rate)
		{
			rate = minFreq;
		}
		else if (maxFreq > 0 && maxFreq < rate)
		{
			rate = maxFreq;
		}

		return rate;
	}

	IEnumerator StartMicrophoneRoutine(string micName, Action onSuccess, int nFramesToDelay)
	{
		for (var i = 0; i < nFramesToDelay; i++)
		{
			yield return null;
		}
		
		// Records into a one-second looping clip at the computed rate.
		audioSource.clip = Microphone.Start(activeMicrophoneName, true, 1, inputSampleRate);

		// This method has an issue: Microphone.GetPosition may return 0 forever and will block the
		// application. To guard against this we set a timeout of a few seconds to catch such
		// a case.
		var startTime = UnityService.realtimeSinceStartup;
		while (UnityService.realtimeSinceStartup - startTime < microphoneStartTimeout // add a timeout feature
		      && Microphone.GetPosition(activeMicrophoneName) <= 0)
		{
			// Yield waits one frame per check. ThreadSleep blocks the thread for 10 ms per check,
			// and WhileTrue re-checks at once without yielding. So only Yield lets other frames
			// run during the wait.
			switch (microphoneStartupWaitType)
			{
				case MicrophoneStartupWaitType.Yield:
					yield return null;
					break;
				case MicrophoneStartupWaitType.ThreadSleep:
					Thread.Sleep(10);
					break;
				case MicrophoneStartupWaitType.WhileTrue:
					break;
				default:
					break;
			}
		}

		if (Microphone.GetPosition(activeMicrophoneName) <= 0)
		{
			// Not initialized yet, so StopListening leaves the recording to end here.
			Microphone.End(activeMicrophoneName);
			StopListening();
			ShowErrorMessage(StartListeningError.ErrorTimeout);
			yield break;
		}

		// isInitialized becomes true only here. Until now, StopListening skipped Microphone.End,
		// and PauseListening and ResumeListening did nothing.
		audioSource.Play();

		isListening = true;
		isInitialized = true;

		onSuccess();
	}
}
