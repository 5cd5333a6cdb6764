/*
 * Hosts the meters with MainViewModel as data context; a left-button press drags the window and
 * then saves its position.
 */
using System.Windows;
using System.Windows.Input;
using ManyMeters.ViewModels;

namespace ManyMeters;

public partial class MainWindow : Window
{
    private readonly MainViewModel _viewModel;

    public MainWindow(MainViewModel viewModel)
    {
        InitializeComponent();
        DataContext = _viewModel = viewModel;
    }

    // 左ボタンでドラッグ移動し、移動後の位置を保存
    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove returns only after the button is released, so the save runs once the move has
        // ended.
        DragMove();
        _viewModel.SaveWindowPosition();
    }
}
