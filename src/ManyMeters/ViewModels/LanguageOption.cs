/*
 * A selectable language entry whose Label notifies bindings on change and also serves as its text
 * form.
 */
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using ManyMeters.Helpers;

namespace ManyMeters.ViewModels;

public partial class LanguageOption : ObservableObject
{
 public string Code { get; set; } = "";
 public string CountryCode { get; set; } = "";

 private string _label = "";
 public string Label
 {
 get => _label;
 set => SetProperty(ref _label, value);
 }

 /// <summary>
 /// Looked up again from CountryCode on every read.
 /// </summary>
 public DrawingImage? FlagImage => FlagHelper.GetFlag(CountryCode);

 public override string ToString() => Label;
}
