// Stand-in for Caliburn.Micro's Message.Attach: "[Event E] = [Action M(p1, p2)]" (several split by ';')
// or the short "M(p)" on a button's Click; on the event, M is called on the first DataContext up the
// element's parents that has it, with $dataContext, $eventArgs, the entries of MessageBinder.SpecialValues
// or a text as its arguments.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls.Primitives;

namespace Caliburn.Micro
{
    public static class Message
    {
        static readonly Regex Long = new Regex(@"^\[Event\s+(\w+)\]\s*=\s*\[Action\s+(\w+)(?:\((.*)\))?\]$");
        static readonly Regex Short = new Regex(@"^(\w+)(?:\((.*)\))?$");

        public static void SetAttach(DependencyObject d, string attachText)
        {
            foreach (var message in attachText.Split(';').Select(m => m.Trim()).Where(m => m.Length > 0))
            {
                var match = Long.Match(message);
                var parts = match.Success
                    ? new[] { match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value }
                    : new[] { d is ButtonBase ? "Click" : "Loaded", Short.Match(message).Groups[1].Value, Short.Match(message).Groups[2].Value };
                var parameters = parts[2].Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
                var trigger = d.GetType().GetEvent(parts[0]);
                var action = new Action((FrameworkElement)d, parts[1], parameters);
                trigger.AddEventHandler(d, Delegate.CreateDelegate(trigger.EventHandlerType, action, typeof(Action).GetMethod("Invoke")));
            }
        }

        sealed class Action
        {
            readonly FrameworkElement _source;
            readonly string _methodName;
            readonly string[] _parameters;

            public Action(FrameworkElement source, string methodName, string[] parameters)
            {
                _source = source;
                _methodName = methodName;
                _parameters = parameters;
            }

            public void Invoke(object sender, object eventArgs)
            {
                var context = new ActionExecutionContext { EventArgs = eventArgs };
                var values = _parameters.Select(p => Value(p, context)).ToArray();
                for (var element = _source; element != null; element = element.Parent as FrameworkElement)
                {
                    // The overload whose parameters take the values (Add(MediaClipViewModel), not Add(int)).
                    var target = element.DataContext;
                    var method = target?.GetType().GetMethods().FirstOrDefault(m => m.Name == _methodName && m.GetParameters().Length == values.Length
                        && m.GetParameters().Select((p, i) => values[i] == null || p.ParameterType.IsInstanceOfType(values[i])).All(taken => taken));
                    if (method == null)
                        continue;
                    method.Invoke(target, values);
                    return;
                }
            }

            /// <summary>A special value's value; any other parameter is passed as its text.</summary>
            object Value(string parameter, ActionExecutionContext context)
            {
                Func<ActionExecutionContext, object> special;
                if (string.Equals(parameter, "$dataContext", StringComparison.OrdinalIgnoreCase))
                    return _source.DataContext;
                if (string.Equals(parameter, "$eventArgs", StringComparison.OrdinalIgnoreCase))
                    return context.EventArgs;
                if (MessageBinder.SpecialValues.TryGetValue(parameter, out special))
                    return special(context);
                return parameter.Trim('\'');
            }
        }
    }
}
