/*
 * Animates a text mesh by moving a set of scrambled letters through a message. Scramble stores the
 * message and timings and creates the letters. Each Update ticks every letter's timer and, when it
 * runs out, puts a random character at that letter's index. By chance it instead restores the real
 * character and moves the letter to a new index. It then writes prefix, text and suffix to the
 * mesh. EndScramble stops the updates and leaves the last text shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScrambleText : MonoBehaviour
{
	public tk2dTextMesh TextToScamble;

	[SerializeField] string prefix;
	[SerializeField] string suffix;

	[SerializeField] string message;
	string scrambledMessage = string.Empty;

	List<ScrambledLetter> ScrambledLetters = new List<ScrambledLetter>();

	float switchChance = 0.1f;
	float switchDelay = 1.0f;

	/// <summary>
	/// One scrambling slot with its index into the message and its own timer. The timer starts at a
	/// random point within delay, so the letters fire out of step.
	/// </summary>
	[Serializable]
	public class ScrambledLetter
	{
		public int scrambledChar;
		public float waitDelay;
		public float waitTime;

		public ScrambledLetter(int randomTo, float delay)
		{
			scrambledChar = UnityEngine.Random.Range(0, randomTo);
			waitDelay = delay;
			waitTime = UnityEngine.Random.Range(0.0f, delay);
		}
	}

	public void Scramble(tk2dTextMesh textMesh, string text, int count, float speed = 0.1f, float changeChance = 0.1f, float changeDelay = 1.0f, string prefix = "", string suffix = "")
	{
		TextToScamble = textMesh;
		message = text;
		this.prefix = prefix;
		this.suffix = suffix;
		switchChance = changeChance;
		switchDelay = changeDelay;

		scrambledMessage = message;
		ScrambledLetters.Clear();
		for (int i = 0; i < count; ++i)
		{
			ScrambledLetters.Add(new ScrambledLetter(message.Length, speed));
		}
	}

	public void EndScramble()
	{
		TextToScamble = null;
	}

	void Update()
	{
		if(TextToScamble != null)
		{
			// Changes are saved back into scrambledMessage, so a garbled character stays until a
			// letter restores it.
			char[] tempScramble = scrambledMessage.ToCharArray();
			foreach (ScrambledLetter letter in ScrambledLetters)
			{
				letter.waitTime -= Time.deltaTime;

				if (letter.waitTime < 0)
				{
					letter.waitTime = letter.waitDelay;
					// Range(0,100) gives 0 to 99. With chance 0.1 the test passes for 0 to 9, so
					// 10 in 100.
					if (UnityEngine.Random.Range(0, 100) < (switchChance * 100))
					{
						letter.waitTime = switchDelay;
						tempScramble[letter.scrambledChar] = message[letter.scrambledChar];
						letter.scrambledChar = UnityEngine.Random.Range(0, tempScramble.Length);
					}
					else
					{
						// Codes 32 to 126 are printable ASCII; ToUpper makes any letter shown a
						// capital.
						tempScramble[letter.scrambledChar] = char.ToUpper(Convert.ToChar(UnityEngine.Random.Range(32, 127)));
					}
				}
			}

			scrambledMessage = new string(tempScramble);
			TextToScamble.text = prefix + scrambledMessage + suffix;
		}	
	}

	int GetNextRandomLetter(int max)
	{
		int ret = -1;
		do
		{
			ret = UnityEngine.Random.Range(0, max);
		}
		while (max < ScrambledLetters.Count && !ScrambledLetters.TrueForAll(letter => letter.scrambledChar != ret));

		return ret;
	}
}
