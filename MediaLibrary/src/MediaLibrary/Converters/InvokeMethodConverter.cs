/*
 * Calls a named public method on the first bound value from a WPF multi-binding, passes the
 * remaining values as its arguments, and returns the result. If the method returns a Task, the
 * converter waits for it by pumping a nested dispatcher frame, so the UI keeps processing
 * messages, and then uses the task's Result as the binding value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Threading;

namespace MediaLibrary.Converters
{
    public class InvokeMethodConverter : IMultiValueConverter
    {
        public string MethodName { get; set; }

        public object Convert(object[] values, Type targetType, object parameter,
                              CultureInfo culture)
        {
            object retVal = null;
            if (values.Count() > 0)
            {
                var target = values[0];
                try
                {
                    if (target != null)
                    {
                        // With values {target, a, b} this invokes target.MethodName(a, b); if no
                        // public method has that name, GetMethod yields null, the resulting
                        // exception is swallowed, and null is returned.
                        retVal = target.GetType().GetMethod(MethodName).Invoke(target,
                                 values.Skip(1).ToArray());

	                    if (retVal is System.Threading.Tasks.Task)
	                    {
		                    var task = ((System.Threading.Tasks.Task)retVal);
		                    WaitForTask(task);
		                    retVal = ((dynamic)task).Result;
	                    }
                    }
                }
                catch { }
            }
            return retVal;
        }

		private void WaitForTask(System.Threading.Tasks.Task task)
		{
			// PushFrame blocks here while still processing dispatcher messages, and returns once
			// the continuation sets Continue to false.
			DispatcherFrame frame = new DispatcherFrame();
			var scheduler = (SynchronizationContext.Current == null) ? TaskScheduler.Current :
																	   TaskScheduler.FromCurrentSynchronizationContext();
			task.ContinueWith(t => { frame.Continue = false; }, CancellationToken.None,
								TaskContinuationOptions.ExecuteSynchronously, scheduler);
			Dispatcher.PushFrame(frame);
		}

		public object[] ConvertBack(object value, Type[] targetTypes,
                                    object parameter, CultureInfo culture)
        {
            return null;
        }
    }

}
