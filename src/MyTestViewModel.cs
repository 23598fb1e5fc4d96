/*
 * View model behind MVVMTestWindow: a bindable name that starts as "ssss" and an observable list
 * of entry labels.
 */
using SELBETO;
public class MyTestViewModel : ViewModelBase
{
    public BindableProperty<string> Name = new BindableProperty<string>();
    public ObservableList<string> btnList = new ObservableList<string>();
	public MyTestViewModel()
	{
        Name.Value = "ssss";
    }

}
