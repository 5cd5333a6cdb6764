/*
 * Settings window code-behind: it clears the shared SettingsViewModel's selection for each new
 * window, copies the metric list's multiple selection into the view model, and can switch to the
 * license tab.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ManyMeters.ViewModels;

namespace ManyMeters;

/// <summary>
/// 設定ウィンドウ
/// </summary>
public partial class SettingsWindow : Window
{
    private readonly SettingsViewModel _viewModel;

    public SettingsWindow(SettingsViewModel viewModel)
    {
        InitializeComponent();
        _viewModel = viewModel;

        // ViewModelは使い回されるので、前回の選択を新しい一覧（未選択）に合わせる
        _viewModel.SelectedItems.Clear();
        _viewModel.SelectedMetricItem = null;

        // DataContext is set after clearing, so bindings start with no selected item.
        DataContext = viewModel;
    }

    /// <summary>
    /// ライセンスのタブを開く
    /// </summary>
    public void ShowLicenseSection()
    {
        Tabs.SelectedItem = LicenseTab;
    }

    // 一覧の複数選択をViewModelへ反映（SelectedItemsはバインドできないため）
    private void MetricList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        _viewModel.SelectedItems.Clear();
        // SelectedItem is the first selected item, so SelectedMetricItem follows it while
        // SelectedItems holds all of them.
        _viewModel.SelectedItems.AddRange(MetricList.SelectedItems.OfType<MetricItemViewModel>());
        _viewModel.SelectedMetricItem = MetricList.SelectedItem as MetricItemViewModel;
    }
}
