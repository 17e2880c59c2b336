/*
 * Push-to-talk voice chat: Record, Stop and Cancel only set flags, and FixedUpdate turns flag
 * changes into starting the microphone, uploading the take or dropping it. A finished take is cut
 * to its spoken length, packed as raw 4-byte floats and posted to the voice server, and the
 * returned file name is broadcast through Match.SendVoice. Peers get that name in Net_OnReceived,
 * download the file, rebuild a mono clip and play it between pager sounds.
 * AudioManager.instance.walkieTalkie is raised while recording or playing.
 */
using UnityEngine;
using System.Collections;

public class WalkieTalkie : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the latest instance.
	/// </summary>
	static public WalkieTalkie P;

	//Setup Vars
    public bool isRecording;
    private AudioClip sendingClip;
    private AudioClip receivedClip;
    private bool lastRecordingState;
    public AudioSource audioSource;
	public AudioClip pagerEffectStart;
    public AudioClip pagerEffect;
    public float progressbar;
    private bool cancel;
    public bool mute;
    private float startRecordingTime;
	private float lenghtClip;

	void Awake()  
	{
		AudioManager.instance.walkieTalkie = false;
		P = this;
	}

    void FixedUpdate()
    {
        // A pending cancel wins over a start or stop in the same step and also resyncs
        // lastRecordingState, so no stop upload follows it.
        if (cancel == true)
        {
            cancel = false;
            this.isRecording = false;
            lastRecordingState = isRecording;
            this.OnCancel();
        }
        else if (lastRecordingState != isRecording)
        {
            if (isRecording)
                this.OnRecording();
            else
                this.OnStopRecording();
        }
        lastRecordingState = isRecording;
    }


    void OnRecording()
    {
    	startRecordingTime = Time.unscaledTime;
		Match.Speaking();
		AudioManager.instance.walkieTalkie = true;
        // Non-looping 8 s buffer at a quarter of the output rate: with output at 48000 Hz, the
        // clip records at 12000 Hz.
        sendingClip = Microphone.Start(Microphone.devices[0], false, 8, AudioSettings.outputSampleRate / 4);
        Debug.Log("OnRecording");
    }
    void OnCancel()
    {
    	AudioManager.instance.walkieTalkie = false;
    	audioSource.PlayOneShot(pagerEffect);
        Microphone.End(Microphone.devices[0]);
        Debug.Log("OnCancel");
    }


    public void SetMute(bool mute)
    {
        audioSource.mute = mute;
        this.mute = mute;
    }

    public void Net_OnReceived(DataFrame packet)
    {
        StartCoroutine(DownloadFromServer(packet.GetString("fileName"), packet.GetInt("sampleRate")));
    }

    void OnStopRecording()
    {
        Microphone.End(Microphone.devices[0]);

        if (sendingClip)
        {	
        	lenghtClip = Time.unscaledTime - startRecordingTime;
			AudioManager.instance.walkieTalkie = false;
        	audioSource.PlayOneShot(pagerEffect);

            Microphone.End(null);

			// Keeps only the spoken part, capped at the buffer: 3 s at 12000 Hz mono gives 36000
			// samples, while 10 s is cut to the 8 s buffer, 96000 samples.
			int sampleCount = Mathf.Min((int)(lenghtClip * sendingClip.frequency * sendingClip.channels), sendingClip.samples * sendingClip.channels);
			float[] samples = new float[sampleCount];
			sendingClip.GetData(samples, 0);

            byte[] bytes = ToByteArray(samples);
            StartCoroutine(UpToServer(bytes, sendingClip.frequency));

            //Return data to the server and to all player
            Debug.Log("OnStopRecording");
        }
        else
            Debug.Log("Recording error");
    }

    IEnumerator PlayLocalAudio()
    {
        audioSource.clip = sendingClip;
        audioSource.Play();
		audioSource.PlayOneShot(pagerEffectStart);
		yield return new WaitForSeconds(lenghtClip - 0.1f);
		yield return true;
        audioSource.PlayOneShot(pagerEffect);
    }


    string GetServerAddress()
    {
		return GameNetwork.instance.voiceLink;
    }


    IEnumerator UpToServer(byte[] data, int sampleRate)
    {
        WWWForm form = new WWWForm();

		Debug.Log("After compress : " + data.Length + " bytes");
        form.AddBinaryData("file", data);

        WWW www = new WWW(GetServerAddress() + "voiceupload.php", form);
        // Polls once per frame until done or failed, exposing progress in progressbar.
        while (true)
        {
            if (www.isDone)
            { 
                break; 
            }
            else
            {
                if (www.error != null)
                {
                    LogScreen.AddLog(www.error);
                    break;
                }
            }

            this.progressbar = www.uploadProgress;
            yield return true;
        }

        Debug.Log(www.error);
		Debug.Log(www.text);

		Debug.Log("On send voice to server " + www.text);
        //Server returns the file name; a failed upload has none, so nothing is sent
        if (www.error == null)
            Match.SendVoice(www.text, sampleRate);
        www.Dispose();
    }

    IEnumerator DownloadFromServer(string fileId, int sampleRate)
    {
        Debug.Log("DownloadFromServer");
        WWW www = new WWW(GetServerAddress() + "voice/" + fileId);

        while (true)
        {
            if (www.isDone)
            {
                break;
            }
            else
            {
                if (www.error != null)
                    break;
            }

            this.progressbar = www.progress;
            yield return true;
        }

		if (www.error == null)
		{
			byte[] bytes = www.bytes;

            float[] dataFloat = default(float[]);
            bool complete = false;
            // The conversion is handed to GameNetwork.ThreadAction, and the coroutine polls the
            // complete flag each frame until the delegate has run.
            GameNetwork.ThreadAction(delegate () {
                dataFloat = ToFloatArray(bytes);
                complete = true;
            });
            while (!complete)
                yield return true;

			// The clip is built as one channel at the sample rate sent by the uploader.
			receivedClip = AudioClip.Create("clip", dataFloat.Length, 1, sampleRate, false);
			receivedClip.SetData(dataFloat, 0);
			
			audioSource.clip = receivedClip;
			// Start beep, a 0.4 s pause, the voice, then 0.2 s later the speaking UI and flag;
			// after the clip length plus 0.1 s the flag clears and the end beep plays.
			audioSource.PlayOneShot(pagerEffectStart);
			yield return new WaitForSeconds(0.4f);


            audioSource.Play();
			yield return new WaitForSeconds(0.2f);

			ChatUI.OnSpeakingRadio();
			AudioManager.instance.walkieTalkie = true;
			yield return new WaitForSeconds(receivedClip.length + 0.1f);
			AudioManager.instance.walkieTalkie = false;
	        audioSource.PlayOneShot(pagerEffect);
        }
        Debug.Log(www.error);
        www.Dispose();
		// Runs whether or not the download succeeded.
		ChatUI.OnEnSpeakingdRadio();
	}

	
	public static byte[] ToByteArray(float[] floatArray)
	{
		// Each float becomes 4 bytes in the machine's byte order, so 1000 samples make 4000 bytes;
		// ToFloatArray reverses this.
		int len = floatArray.Length * 4;
		byte[] byteArray = new byte[len];
		int pos = 0;
		foreach (float sample in floatArray)
		{
			byte[] data = System.BitConverter.GetBytes(sample);
			System.Array.Copy(data, 0, byteArray, pos, 4);
			pos += 4;
		}
		return byteArray;
	}
	
	public static float[] ToFloatArray(byte[] byteArray)
	{
		int len = byteArray.Length / 4;
		float[] floatArray = new float[len];
		// Trailing bytes that do not fill a whole float are ignored.
		for (int i = 0; i + 4 <= byteArray.Length; i += 4)
		{
			floatArray[i/4] = System.BitConverter.ToSingle(byteArray, i);
		}
		return floatArray;
	}



	public void Record()
	{
		// Takes effect on the next FixedUpdate, like Stop and Cancel.
		if (!isRecording)
			this.isRecording = true;
	}


	public void Stop()
	{
		this.isRecording = false;
	}


	public void Cancel()
	{
		this.cancel = true;
	}
}
