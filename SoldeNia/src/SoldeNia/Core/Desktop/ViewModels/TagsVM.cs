/*
 * Loads the "Tags" map and rebuilds each value from two parts: the text before its first bracket,
 * and the bracketed part converted through Tags.GetTag. DefaultFileName keeps the file-name
 * pattern given to the constructor.
 */
using SymeBex.Interfaces;
using SoldeNia.Core.Desktop.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System;

namespace SoldeNia.Core.Desktop.ViewModels
{
    public class TagsVM
    {
        const string beforeBracketsPattern = @".+?(?=\()";
        const string betweenBracketsPattern = @"\(([^)]*)\)";
        public TagsVM(ILoader<Dictionary<string, string>, string> tagLoader, string defaultFileName = "${yyyy}${MM}${dd}-${hh}${mm}${ss}")
        {
            this.DefaultFileName = defaultFileName;
            if (tagLoader is null)
            {
                throw new ArgumentNullException(nameof(tagLoader), $"tag loader must not be null.");
            }
            var fileTags = tagLoader.Load("Tags");

            foreach (var tag in fileTags)
            {
                // Example: "Date (yyyy)" becomes "Date (" + GetTag("yyyy") + ")". The code writes
                // Models.Tags to reach the type, because Tags alone refers to the collection
                // property here.
                Tags.Add(new Tags(tag.Key, Regex.Match(tag.Value, beforeBracketsPattern).Groups[0].Value + "(" + Models.Tags.GetTag(Regex.Match(tag.Value, betweenBracketsPattern).Groups[1].Value) + ")"));
            }
        }
        public ObservableCollection<Tags> Tags { get; } = new ObservableCollection<Tags>();

        public string DefaultFileName { get; }
    }
}
