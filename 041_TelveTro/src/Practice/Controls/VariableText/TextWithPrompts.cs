/*
 * Finds every name written between a "<<" and the next ">>" in a fixed text and keeps one
 * TextPrompt per distinct name. Callers then fill in each prompt's Text, and EvaluatedText
 * rebuilds the text with those values put in place of the markers.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TelveTro.Practice.Controls.VariableText
{
    public class TextWithPrompts
    {
        private readonly string _text;
        private readonly List<TextPrompt> _prompts = new List<TextPrompt>();

        public TextWithPrompts(string text)
        {
            // Null text is rejected here, but an empty string is allowed and gives an empty prompt
            // list.
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            _text = text;
            LoadPrompts();
        }

        public string Text { get { return _text; } }
        public List<TextPrompt> Prompts { get { return _prompts; } }

        /// <summary>
        /// Rebuilt on every read, so it always shows the prompts' current Text values.
        /// </summary>
        public string EvaluatedText { get { return EvaluateText(); } }

        private void LoadPrompts()
        {
            _prompts.Clear();
            if (string.IsNullOrEmpty(_text))
            {
                return;
            }


            // When a name appears more than once, the later TextPrompt overwrites the earlier one,
            // so only one prompt per name is kept.
            var names = new Dictionary<string, TextPrompt>();
            foreach (var prompt in ParseText())
            {
                names[prompt.Name] = prompt;           //arrange in a dictionary by name to avoid dupe names
            }
            _prompts.AddRange(names.Values);
        }


        private IEnumerable<TextPrompt> ParseText()
        {
            int startTokenLength = "<<".Length;
            int endTokenLength = ">>".Length;
            int start = -1;
            // Every index is tried as the start of a token; both tokens are two characters long,
            // so the last index tried is the one before the final character.
            for (int i = 0; i < _text.Length - 1; i++)
            {
                if (i + startTokenLength > _text.Length || i + endTokenLength > _text.Length)
                {
                    yield break;
                }

                //find start
                if (start == -1)
                {
                    // While a start is already open, any further "<<" is ignored, so "<<a<<b>>"
                    // gives the name "a<<b".
                    bool isStart = true;
                    for (int k = 0; k < startTokenLength; k++)
                    {
                        if (!"<<"[k].Equals(_text[i + k]))
                        {
                            isStart = false;
                            break;
                        }
                    }
                    if (isStart)
                    {
                        start = i;
                    }
                }

                if (start != -1)
                {
                    //find end
                    bool isEnd = true;
                    for (int k = 0; k < endTokenLength; k++)
                    {
                        if (!">>"[k].Equals(_text[i + k]))
                        {
                            isEnd = false;
                            break;
                        }
                    }


                    if (isEnd)
                    {
                        // With "x <<Due>> y", start is 2, textStart is 4 and the end is found at i
                        // = 7, so Substring(4, 3) gives "Due". An unclosed "<<" never yields a
                        // name.
                        int textStart = start + startTokenLength;
                        int textEnd = i - textStart;
                        string textValue = _text.Substring(textStart, textEnd);

                        yield return new TextPrompt { Name = textValue };
                        start = -1;
                    }
                }
            }
        }

        private string EvaluateText()
        {
            var textBuilder = new StringBuilder(_text);

            foreach (var prompt in Prompts)
            {
                // StringBuilder.Replace swaps every occurrence of that prompt's marker, not just
                // the first.
                textBuilder.Replace(TextPrompt.FormatAsPrompt(prompt.Name), prompt.Text);
            }
            return textBuilder.ToString();
        }
    }
}
