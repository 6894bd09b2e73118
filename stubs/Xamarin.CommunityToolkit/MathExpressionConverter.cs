// Stand-in for Xamarin.CommunityToolkit's MathExpressionConverter: evaluates the ConverterParameter
// as an arithmetic expression in x (the bound value), with numbers, + - * /, unary signs and
// parentheses, e.g. "x * 2 + 10" or "(x - 1) / 2". The result is a double.
using System;
using System.Globalization;

namespace Xamarin.CommunityToolkit.Converters
{
    /// <summary>
    /// Only numbers, x, the four operators + - * / and parentheses parse here. The toolkit's
    /// converter also understands operators, functions and constants such as ^, %, sqrt, sin and
    /// pi, which this stub rejects with a FormatException.
    /// </summary>
    public class MathExpressionConverter : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(parameter is string expression) || string.IsNullOrWhiteSpace(expression))
            {
                throw new ArgumentException("ConverterParameter must be an expression in x.", nameof(parameter));
            }
            var x = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return new Evaluator(expression, x).Evaluate();
        }

        private class Evaluator
        {
            private readonly string _text;
            private readonly double _x;
            private int _position;

            public Evaluator(string text, double x)
            {
                _text = text;
                _x = x;
            }

            public double Evaluate()
            {
                var result = ParseSum();
                if (Peek() != '\0')
                {
                    throw Error();
                }
                return result;
            }

            private double ParseSum()
            {
                var result = ParseProduct();
                while (true)
                {
                    if (Accept('+'))
                    {
                        result += ParseProduct();
                    }
                    else if (Accept('-'))
                    {
                        result -= ParseProduct();
                    }
                    else
                    {
                        return result;
                    }
                }
            }

            private double ParseProduct()
            {
                var result = ParseFactor();
                while (true)
                {
                    if (Accept('*'))
                    {
                        result *= ParseFactor();
                    }
                    else if (Accept('/'))
                    {
                        result /= ParseFactor();
                    }
                    else
                    {
                        return result;
                    }
                }
            }

            private double ParseFactor()
            {
                if (Accept('-'))
                {
                    return -ParseFactor();
                }
                if (Accept('+'))
                {
                    return ParseFactor();
                }
                if (Accept('('))
                {
                    var result = ParseSum();
                    if (!Accept(')'))
                    {
                        throw Error();
                    }
                    return result;
                }
                if (Accept('x'))
                {
                    return _x;
                }
                var start = _position;
                while (_position < _text.Length && (char.IsDigit(_text[_position]) || _text[_position] == '.'))
                {
                    _position++;
                }
                if (start == _position
                    || !double.TryParse(_text.Substring(start, _position - start), NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                {
                    throw Error();
                }
                return number;
            }

            private char Peek()
            {
                while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
                {
                    _position++;
                }
                return _position < _text.Length ? _text[_position] : '\0';
            }

            private bool Accept(char expected)
            {
                if (Peek() != expected)
                {
                    return false;
                }
                _position++;
                return true;
            }

            private FormatException Error()
            {
                return new FormatException($"Bad expression \"{_text}\" at position {_position}.");
            }
        }
    }
}
