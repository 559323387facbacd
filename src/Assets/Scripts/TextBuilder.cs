/*
 * Builds a word-follower table from a chat text file and logs one randomly generated phrase from
 * it. Start calls Parse, which reads the file at chatPath, strips punctuation, splits on spaces
 * and fills result with one Word per distinct token. Each Word records which tokens came after it
 * and whether its first occurrence was capitalized. Parse then counts how often each word appears
 * as a follower, purges empty followers and calls Write, which walks the table from a capitalized
 * starter and so needs result filled first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TextBuilder : MonoBehaviour
{
    /// <summary>
    /// Each occurrence of a word adds the token after it to nextWords, so repeated pairs appear
    /// several times and are picked more often by the uniform choice in Write.
    /// </summary>
    [Serializable]
    public class Word
    {
        public string word;
        /// <summary>
        /// Set to 1 only when the token's first occurrence starts with an uppercase letter; later
        /// occurrences never change it.
        /// </summary>
        public float firstPlacePeriodicity;
        public float nextWordPeriodicity;
        public List<string> nextWords = new List<string>();
    }

    public List<Word> result = new List<Word>();
    public string chatPath = "C:/work/football/source/Balls with the Bolt/Builds/chat.txt"; // текст чата на машине, где запущена сборка

    void Parse()
    {
        string parse = File.ReadAllText(chatPath);

        string[] sentences = parse.Split(new char[] { '.', '?', '!' });

        // Commas become spaces, so "a,b" yields two tokens, while the other marks are deleted and
        // the text around them joins; line breaks are untouched, so one token can span a newline.
        parse = parse.Replace(',', ' ');
        parse = parse.Replace(".", string.Empty);
        parse = parse.Replace("-", string.Empty);
        parse = parse.Replace("?", string.Empty);
        parse = parse.Replace("!", string.Empty);
        parse = parse.Replace("(", string.Empty);
        parse = parse.Replace(")", string.Empty);
        parse = parse.Replace("«", string.Empty);
        parse = parse.Replace("»", string.Empty);
        parse = parse.Replace("*", string.Empty);
        parse = parse.Replace(":", string.Empty);
        parse = parse.Replace("-", string.Empty);

        // Repeated spaces produce empty tokens; they never become entries but can be stored as
        // followers until the purge below.
        string[] words = parse.Split(' ');

        for (int i = 0; i < words.Length; i++)
        {
            if (result.Find(wd => wd.word == words[i]) == null)
            {
                if (words[i].Length > 0 && words[i] != " " && words[i] != string.Empty)
                {
                    Word newWord = new Word();
                    newWord.word = words[i];

                    //first char
                    if (char.IsUpper(words[i][0]))
                    {
                        newWord.firstPlacePeriodicity = 1;
                    }

                    if (i + 1 < words.Length)
                    {
                        if (newWord.nextWords.Find(nxt => nxt == words[i + 1]) == null)
                        {
                            newWord.nextWords.Add(words[i + 1]);
                        }
                    }
                    result.Add(newWord);
                }
            }
            else
            {
                if (i + 1 < words.Length)
                {
                    if (words[i] != " " && words[i] != string.Empty)
                    {
                        result.Find(wd => wd.word == words[i]).nextWords.Add(words[i + 1]);
                    }
                }
            }
        }

        // Counts every occurrence of the word across all follower lists, duplicates included.
        // Example: "A b. A c" gives A{b,c} and b{A}, so A, b and c each get 1.
        int periodicity = 0;
        for (int i = 0; i < result.Count; i++)
        {
            periodicity = 0;
            for (int j = 0; j < result.Count; j++)
            {
                for (int k = 0; k < result[j].nextWords.Count; k++)
                {
                    if (result[i].word == result[j].nextWords[k])
                    {
                        periodicity++;
                    }
                }
            }
            result[i].nextWordPeriodicity = periodicity;
        }

        foreach (Word wd in result)
        {
            // Runs after counting. Every remaining follower is itself an entry, since each
            // non-empty token was added when the loop reached it, so the lookup in Write always
            // finds it.
            wd.nextWords.RemoveAll(r => r == string.Empty || r == " ");
        }

        string textToWrite = string.Empty;
        for (int i = 0; i < 1; i++)
        {
            textToWrite += Write(textToWrite) + ". ";
        }
        Debug.Log(textToWrite);
    }

    void Start()
    {
        Parse();
    }

    private string Write(string text)
    {
        if (result.Count > 0)
        {
            // A starter needs a capital and more than two follower entries, duplicates counted;
            // with none, the text comes back unchanged.
            List<Word> lst = result.FindAll(wd => wd.firstPlacePeriodicity == 1 && wd.nextWords.Count > 2);
            if (lst.Count == 0) return text; // нет слова, с которого начать фразу

            string currentWord = lst[UnityEngine.Random.Range(0, lst.Count)].word;
            text += currentWord + " ";

            for (int i = 0; i < 100; i++)
            {
                List<string> nextWords = result.Find(wd => wd.word == currentWord).nextWords;
                if (nextWords.Count > 0)
                {
                    currentWord = nextWords[UnityEngine.Random.Range(0, nextWords.Count)];
                }
                else
                {
                    // A word with no followers, such as the text's last token, jumps to a random
                    // word with more than one follower. The phrase is the starter plus 100 steps.
                    int num = result.FindAll(wrd => wrd.nextWords.Count > 1).Count;
                    currentWord = result.FindAll(wrd => wrd.nextWords.Count > 1)[UnityEngine.Random.Range(0, num)].word;
                }
                text += " " + currentWord;
            }
        }
        return text;
    }
}
