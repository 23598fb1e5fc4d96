/*
 * Holds a bindable progress value that views can observe.
 */
using SELBETO;
using UnityEngine;

public class ProgressViewModel : ViewModelBase
{
    public BindableProperty<float> Progress = new BindableProperty<float>();
}
