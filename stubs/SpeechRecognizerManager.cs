// Stand-in for the Android speech recognition plug-in. No microphone is here: Hear(words) stands
// for what it heard, and the results reach the listening script's object by SendMessage, as the
// native plug-in sends them.
using System.Linq;
using UnityEngine;

public class SpeechRecognizerManager
{
    private static SpeechRecognizerManager listening;
    private readonly string gameObjectName;
    private int maxResults;

    public SpeechRecognizerManager(string gameObjectName)
    {
        this.gameObjectName = gameObjectName;
    }

    public void StartListening(int maxResults, string language)
    {
        this.maxResults = maxResults;
        listening = this;
        GameObject.Find(gameObjectName).SendMessage("OnSpeechEvent", "-1");
    }

    public void StopListening()
    {
        if (listening == this)
            listening = null;
    }

    public void CancelListening()
    {
        StopListening();
    }

    /// <summary>
    /// The microphone: while a recognizer listens, sends it the candidates (words split at '|') or,
    /// for no words, the error "6" (no speech input), and stops listening.
    /// </summary>
    public static void Hear(string words)
    {
        SpeechRecognizerManager m = listening;
        if (m == null)
            return;

        listening = null;
        GameObject go = GameObject.Find(m.gameObjectName);
        if (words.Trim().Length == 0)
            go.SendMessage("OnSpeechError", "6");
        else
            go.SendMessage("OnSpeechResults", string.Join("/::/", words.Split('|').Take(m.maxResults)));
    }
}
