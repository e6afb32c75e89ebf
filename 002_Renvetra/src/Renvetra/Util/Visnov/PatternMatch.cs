/*
 * Offers a fluent type switch. obj.Match() wraps a value in a Case, and each With<T> runs its
 * action only when the value is a T and no earlier branch has run. Default runs only when nothing
 * matched. Match<T> builds a Case<T> instead.
 */
using System;

namespace Renvetra.Util.Visnov
{
    public static class PatternMatch{
        public static Case Match(this object target){
            return new Case(target);
        }
     
        public static Case<T> Match<T>(this object target){
            return new Case<T>(target);
        }
    }
     
    public class Case : IMatchResult
    {
        private readonly object _message;
        private bool _handled;
     
        public Case(object message){
            _message = message;
        }
     
        public bool WasHandled{
            get { return _handled; }
        }
     
        public Case With<TMessage>(Action action){
            // A null message matches no type under the is test, so it can reach only Default.
            if (!_handled && _message is TMessage){
                action();
                _handled = true;
            }
         
            return this;
        }
     
        public Case With<TMessage>(Action<TMessage> action){
            if (!_handled && _message is TMessage){
                action((TMessage)_message);
                _handled = true;
            }
         
            return this;
        }
     
        public IMatchResult Default(Action<object> action){
            if (!_handled){
                action(_message);
                _handled = true;
            }
     
            // Default returns a shared result that always reports handled, whatever happened
            // before.
            return AlwaysHandled.Instance;
        }
     
        private class AlwaysHandled : IMatchResult
        {
            private AlwaysHandled() { }
            public bool WasHandled{ get { return true; } }
            public static readonly AlwaysHandled Instance = new AlwaysHandled();
        }
    }
}
