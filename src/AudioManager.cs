/*
 * Lazily created singleton that turns game events into sounds. Each player move steps a note index
 * and plays that note plus one note from every unlocked noise pack; each finished challenge plays
 * the next challenge clip and unlocks a random pack; the level end switches moves to the end-note
 * list. Static entry points reach the instance through Get, and the volume keys change the shared
 * volume used by every clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;
    private const float volumeStep = 0.1f;

    public bool end;
    public AudioClip levelEndClip;
    public AudioClip elevatorClip;

    public int noteToPlay;
    public List<AudioClip> notesList;
    public List<AudioClip> notesEndList;

    public int challengeToPlay;
    public List<AudioClip> challengeClips;

    public List<AudioClip> notesPack1;
    public List<AudioClip> notesPack2;
    public List<AudioClip> notesPack3;
    public List<AudioClip> notesPack4;
    const int notesPacksCount = 4;
    public List<int> packsSelected;

    public float volume = 0.3f;
    public float noiseMult = 0.5f;
    public float pack1Mult = 1f;
    public float pack2Mult = 1f;
    public float pack3Mult = 1f;
    public float pack4Mult = 1f;
    /// <summary>
    /// One entry per unlocked pack: Item1 is the pack index 0 to 3 and Item2 is the note that pack
    /// plays on the next move.
    /// </summary>
    public List<(int, int)> noise = new List<(int, int)>();

    private AudioSource audioSource;
    private AudioSource audioSourceNoise;

    private void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
            audioSource = gameObject.AddComponent<AudioSource>();

        audioSourceNoise = GetComponent<AudioSource>();
        if (audioSourceNoise == null)
            audioSourceNoise = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// With no instance, the prefab is loaded from Resources and instantiated; its Awake assigns
    /// instance during Instantiate, which the following return reads.
    /// </summary>
    public static AudioManager Get()
    {
        if (instance == null)
        {
            Instantiate(Resources.Load("Audio/AudioManager"));
            return instance;
        }
        return instance;
    }

    /// <summary>
    /// Reduces the axis value to its sign, so 0.7 becomes 1, -0.2 becomes -1, and 0 leaves the note
    /// index unchanged.
    /// </summary>
    public static void PlayerMoved(float y)
    {
        int move = 0;
        if (y > 0)
            move = 1;
        else if (y < 0)
            move = -1;
        PlayerMoved(move);
    }

    public static void PlayerMoved(int y)
    {
        AudioManager m = Get();
        if (m.notesList == null)
        {
            Logger.Print("AudioManager isn't loaded.");
            return;
        }
        if (m.notesList.Count < 1 || m.notesEndList.Count < 1)
        {
            Logger.Print("AudioManager notes list is empty.");
            return;
        }
        // The index moves before the range check, so it can leave the list: from 0 a step of -1
        // gives -1 and plays nothing, and the next +1 returns to 0 and plays note 0.
        m.noteToPlay += y;
        if (m.noteToPlay < 0 || m.noteToPlay >= m.notesList.Count)
            return;
        // After the level ends, the end list is used and wrapped by modulo, so with 3 end notes
        // index 5 plays end note 2.
        AudioClip noteToPlay = m.end ? m.notesEndList[m.noteToPlay % m.notesEndList.Count] : m.notesList[m.noteToPlay];
        if (noteToPlay == null)
        {
            Logger.Print($"AudioManager {(m.end ? "end-" : "")}note #{m.noteToPlay} is null.");
            return;
        }
        m.audioSource.PlayOneShot(noteToPlay, m.volume);

        // Each entry plays its stored note scaled by noiseMult and its pack multiplier, then
        // stores a different random note from the same pack for the next move; a pack index
        // outside 0 to 3 ends the method.
        for (int i = 0; i < m.noise.Count; i++)
        {
            List<AudioClip> pack;
            float mult = 1f;
            if (m.noise[i].Item1 == 0)
            {
                pack = m.notesPack1;
                mult = m.pack1Mult;
            }
            else if (m.noise[i].Item1 == 1)
            {
                pack = m.notesPack2;
                mult = m.pack2Mult;
            }
            else if (m.noise[i].Item1 == 2)
            {
                pack = m.notesPack3;
                mult = m.pack3Mult;
            }
            else if (m.noise[i].Item1 == 3)
            {
                pack = m.notesPack4;
                mult = m.pack4Mult;
            }
            else
                return;
            m.audioSourceNoise.PlayOneShot(pack[m.noise[i].Item2], m.volume * m.noiseMult * mult);
            int note;
            do
            {
                note = UnityEngine.Random.Range(0, pack.Count);
            } while (note == m.noise[i].Item2);
            m.noise[i] = (m.noise[i].Item1, note);
        }
    }

    public static void ChallengeDone()
    {
        AudioManager m = Get();
        if (m.challengeToPlay < m.challengeClips.Count)
            m.audioSource.PlayOneShot(m.challengeClips[m.challengeToPlay], m.volume);
        m.challengeToPlay++;
        // Until all four packs are unlocked, a pack not yet in packsSelected is drawn at random
        // and gets a noise entry starting at note 0.
        if (m.packsSelected.Count < notesPacksCount)
        {
            int pack;
            do
            {
                pack = UnityEngine.Random.Range(0, notesPacksCount);
            } while (m.packsSelected.Contains(pack));
            m.packsSelected.Add(pack);
            m.noise.Add((pack, 0));
        }
    }

    public static void LevelEnded()
    {
        AudioManager m = Get();
        // Ensures the end clip plays and the switch to end notes happens only once.
        if (m.end)
            return;
        m.end = true;
        m.audioSource.PlayOneShot(m.levelEndClip, m.volume);
    }

    public static void ElevatorSound()
    {
        AudioManager m = Get();
        m.audioSource.PlayOneShot(m.elevatorClip, m.volume * 1.1f);
    }

    #region Inputs
    const float delay = 0.2f;
    private float stamp;

    public static void VolumeUp()
    {
        AudioManager m = Get();
        // The caller polls the key every frame, so a change is accepted at most once per 0.2 s of
        // real time.
        if (m.stamp + delay > Time.realtimeSinceStartup)
            return;
        m.stamp = Time.realtimeSinceStartup;

        m.volume += volumeStep;
        // Past full volume the value is clamped, e.g. 0.95 + 0.1 becomes 1, and the first note
        // plays instead of the last.
        if (m.volume > 1f)
        {
            m.volume = 1f;
            m.audioSource.PlayOneShot(m.notesList[0], m.volume);
        } else
            m.audioSource.PlayOneShot(m.notesList[m.notesList.Count - 1], m.volume);
    }

    public static void VolumeDown()
    {
        AudioManager m = Get();
        if (m.stamp + delay > Time.realtimeSinceStartup)
            return;
        m.stamp = Time.realtimeSinceStartup;

        m.volume -= volumeStep;
        // At zero no preview plays; otherwise the last note previews the new level.
        if (m.volume < 0f)
            m.volume = 0f;
        else
            m.audioSource.PlayOneShot(m.notesList[m.notesList.Count - 1], m.volume);
    }
    #endregion
}
