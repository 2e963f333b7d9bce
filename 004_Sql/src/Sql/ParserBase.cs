/*
 * Drives a table-driven shift-reduce parse: a subclass fills States, Rules, SymbolNames and the
 * special token numbers, and Parse looks each token from Tokens up in the current state's table. A
 * positive action shifts to that state, a negative one reduces by that rule through OnReduce, and
 * zero starts error recovery. The state stack and ValueStack always move together, one value per
 * state, and CurrentValue carries each reduction's result. Recovery pops states until one can
 * shift EofToken, shifts it, and then drops input tokens until one has an action.
 */
using System;
using System.Text;

using Mapping;

namespace Sql {
    public abstract class ParserBase<T> where T : struct {
        private readonly SimpleStack<IntMappingTable> stateStack = new SimpleStack<IntMappingTable>();
        protected readonly SimpleStack<T> ValueStack = new SimpleStack<T>();
        public bool Trace;
        public Expressions.ParserBase<T> Tokens;
        /// <summary>
        /// 0 means no lookahead has been read yet. The loop fetches a token only in that case, and
        /// Shift clears it after consuming it.
        /// </summary>
        private int currentToken;
        private IntMappingTable currentState;
        /// <summary>
        /// recovering stops repeat error messages. shiftsSinceError counts real tokens shifted
        /// since the last error, and recovery ends once it passes five.
        /// </summary>
        private bool recovering;
        private int shiftsSinceError;
        protected T CurrentValue;

        protected string[] SymbolNames;
        protected IntMappingTable[] States;
        protected IndexedIntArray[] Rules;
        protected int EofToken;
        protected int AcceptToken;

        protected ParserBase() {
        }

        protected abstract void OnStart();
        protected abstract void OnReduce(int imin);
        protected abstract string TokenName(int itoken);

        public bool Parse() {
            this.OnStart();
            this.currentToken = 0;
            this.currentState = this.States[0];
            this.stateStack.Push(this.currentState);
            this.ValueStack.Push(this.CurrentValue);
            for (; ; ) {
                if (this.Trace) {
                    Console.Error.WriteLine(
                        @"stack.Peek().Num: "
                        , this.currentState.slotCount);
                }
                // singleValue is the state's default action, used when the state has no token map
                // or the lookahead is not in it.
                var imin = this.currentState.singleValue;
                if (this.currentState.primaryMap != null) {
                    if (this.currentToken == 0) {
                        if (this.Trace) {
                            Console.Error.Write(
                                @"currentToken == 0: retrieving term"
                                );
                        }
                        this.currentToken = this.Tokens.NextToken();
                    }
                    if (this.Trace) {
                        Console.Error.WriteLine(
                            @"analyzing next token: "
                            , this.TokenName(this.currentToken));
                    }
                    if (this.currentState.primaryMap.ContainsKey(this.currentToken)) {
                        imin = this.currentState.primaryMap[this.currentToken];
                    }
                }
                if (imin > 0) {
                    this.Shift(imin);
                }
                else if (imin < 0) {
                    this.Reduce(-imin);
                    // Reducing by rule 1 ends the parse with success.
                    if (imin == -1) {
                        return true;
                    }
                }
                else if (imin == 0 && !this.Recover()) {
                    break;
                }
            }
            return false;
        }
        protected void Shift(int imin) {
            if (this.Trace) {
                Console.Error.Write(
                    @"shift: nextToken<"
                    , this.TokenName(this.currentToken));
            }
            this.currentState = this.States[imin];
            this.ValueStack.Push(this.Tokens.Token);
            this.stateStack.Push(this.currentState);
            if (this.recovering) {
                // Shifting EofToken during recovery does not count toward leaving recovery, so
                // ShiftEnd can never end it.
                if (this.currentToken != this.EofToken) {
                    this.shiftsSinceError++;
                }
                if (this.shiftsSinceError > 5) {
                    this.recovering = false;
                }
            }
            // AcceptToken stays as the lookahead so nothing is read past it; every other shift
            // consumes its token.
            if (this.currentToken != this.AcceptToken) {
                this.currentToken = 0;
            }
        }
        protected void Reduce(int ieID) {
            if (this.Trace) {
                this.TraceReduce(ieID);
            }
            var eRULE = this.Rules[ieID];
            // For a one-symbol rule, the child's value becomes the default result, so OnReduce
            // need not set it. For other lengths, CurrentValue keeps whatever the last reduction
            // or OnReduce left there.
            if (eRULE.values.Length == 1) {
                this.CurrentValue = this.ValueStack.Peek();
            }
            // OnReduce runs before the pops, so it can still read the right-hand-side values from
            // ValueStack.
            this.OnReduce(ieID);
            // values holds the rule's right-hand symbols, so a rule with two of them pops two
            // states and two values.
            for (var i = 0; i < eRULE.values.Length; i++) {
                this.stateStack.Pop();
                this.ValueStack.Pop();
            }
            if (this.Trace) {
                this.DumpStack();
            }
            this.currentState = this.stateStack.Peek();
            // index is the rule's left-hand symbol, and the exposed state's secondaryMap gives the
            // state that follows it. Without an entry, the exposed state itself is pushed again.
            if (this.currentState.secondaryMap.ContainsKey(eRULE.index)) {
                this.currentState = this.States[this.currentState.secondaryMap[eRULE.index]];
            }
            this.stateStack.Push(this.currentState);
            this.ValueStack.Push(this.CurrentValue);
        }
        public bool Recover() {
            // Only the first error of a run is reported; errors raised while still recovering stay
            // silent.
            if (!this.recovering) {
                this.ReportExpected();
            }
            this.recovering = true;
            this.shiftsSinceError = 0;
            // false means the stack emptied without reaching a state that shifts EofToken.
            if (!this.UnwindToAccept()) {
                return false;
            }
            this.ShiftEnd();
            return this.CheckLookahead();
        }
        public void ReportExpected() {
            var focus_str = new StringBuilder();
            focus_str.AppendFormat(
                @"{0}で期待"
                , this.TokenName(this.currentToken));
            // Expected tokens are appended only when the state has fewer than 7 map entries, in
            // the form " => a, b".
            if (this.currentState.primaryMap.Count < 7) {
                var first = true;
                foreach (var t in this.currentState.primaryMap.Keys) {
                    if (first) {
                        focus_str.Append(
                            @" => "
                            );
                    }
                    else {
                        focus_str.Append(
                            @", "
                            );
                    }
                    focus_str.Append(
                        this.TokenName(t));
                    first = false;
                }
            }
            this.Tokens.ReportError(focus_str.ToString(), new object[0]);
        }
        public void ShiftEnd() {
            // Shift clears currentToken, so the offending lookahead is saved here and restored
            // afterwards for CheckLookahead to test.
            var tmp = this.currentToken;
            this.currentToken = this.EofToken;
            // UnwindToAccept stopped at a state with a positive EofToken action, so this lookup
            // finds an entry.
            this.Shift(this.currentState.primaryMap[this.currentToken]);
            if (this.Trace) {
                Console.Error.WriteLine(
                    @"stack.Peek().Num: "
                    , this.currentState.slotCount);
            }
            this.currentToken = tmp;
        }
        public bool UnwindToAccept() {
            for (; ; ) {
                // Stops at the first state, counting from the top, that has a shift on EofToken.
                if (this.currentState.primaryMap != null
                    && this.currentState.primaryMap.ContainsKey(this.EofToken)
                    && this.currentState.primaryMap[this.EofToken] > 0) {
                    break;
                }
                if (this.Trace) {
                    Console.Error.WriteLine(
                        @"pop: "
                        , this.stateStack.Peek().slotCount);
                }
                this.stateStack.Pop();
                this.ValueStack.Pop();
                if (this.Trace) {
                    this.DumpStack();
                }
                // When even the bottom state cannot shift EofToken, the stack ends up empty and
                // the method returns false.
                if (this.stateStack.IsEmpty()) {
                    if (this.Trace) {
                        Console.Error.Write(
                            @"couldn't recover"
                            );
                    }
                    return false;
                }
                this.currentState = this.stateStack.Peek();
            }
            return true;
        }
        public bool CheckLookahead() {
            // With no token map, or with a non-zero default action, there is nothing to skip and
            // recovery succeeds.
            var imin = this.currentState.singleValue;
            if (this.currentState.primaryMap != null) {
                while (imin == 0) {
                    if (this.currentToken == 0) {
                        if (this.Trace) {
                            Console.Error.Write(
                                @"currentToken == 0: retrieving term"
                                );
                        }
                        this.currentToken = this.Tokens.NextToken();
                    }
                    if (this.Trace) {
                        Console.Error.WriteLine(
                            @"analyzing next token: "
                            , this.TokenName(this.currentToken));
                    }
                    // Reaching AcceptToken while skipping makes recovery fail, and Parse then
                    // returns false.
                    if (this.currentToken == this.AcceptToken) {
                        return false;
                    }
                    if (this.currentState.primaryMap.ContainsKey(this.currentToken)) {
                        imin = this.currentState.primaryMap[this.currentToken];
                    }
                    if (imin == 0) {
                        if (this.Trace) {
                            Console.Error.WriteLine(
                                @"skip token: <"
                                , this.TokenName(this.currentToken));
                        }
                        // Tokens with no action in this state are dropped one at a time until one
                        // fits.
                        this.currentToken = 0;
                    }
                }
            }
            return true;
        }
        protected void ClearRecovery() {
            this.recovering = false;
        }
        /// <summary>
        /// Stores a state table at index inum and records inum inside it; the trace output prints
        /// that value as the state number.
        /// </summary>
        protected void SetState(int inum, IntMappingTable icurrent) {
            this.States[inum] = icurrent;
            icurrent.slotCount = inum;
        }
        private void DumpStack() {
            Console.Error.Write(
                @"stack = "
                );
            for (var i = 0; i < this.stateStack.count; i++) {
                Console.Error.Write(
                    @"{0}"
                    , this.stateStack.items[i].slotCount);
            }
            Console.Error.WriteLine();
        }
        private void TraceReduce(int ieID) {
            Console.Error.Write(
                @"reduce: "
                , ieID);
            this.TraceRule(this.Rules[ieID]);
        }
        private void TraceRule(IndexedIntArray eRULE) {
            if (eRULE.values.Length == 0) {
                Console.Error.Write(
                    @". => "
                    );
            }
            else {
                foreach (var t in eRULE.values) {
                    Console.Error.Write(
                        @"{0} "
                        , this.SymbolName(t));
                }
            }
            Console.Error.WriteLine(
                @"=> {0}"
                , this.SymbolName(eRULE.index));
        }
        /// <summary>
        /// Negative symbol numbers index SymbolNames by their absolute value; all other numbers are
        /// named by TokenName.
        /// </summary>
        private string SymbolName(int itoken) {
            if (itoken < 0) {
                return this.SymbolNames[-itoken];
            }
            return this.TokenName(itoken);
        }
        /// <summary>
        /// Spells a character as a C-style escape: each listed control character gets its short
        /// form, and any other character becomes \x plus four hex digits, so 'A' gives \x0041.
        /// </summary>
        protected string EscapeChar(char icharacter) {
            switch (icharacter) {
                case (char)7: {
                    return @"\a";
                }
                case (char)8: {
                    return @"\b";
                }
                case (char)12: {
                    return @"\f";
                }
                case (char)10: {
                    return @"\n";
                }
                case (char)13: {
                    return @"\r";
                }
                case (char)9: {
                    return @"\t";
                }
                case (char)11: {
                    return @"\v";
                }
                case (char)0:
                    return @"\0";
                default: {
                    return string.Format(@"\x{0:x4}", icharacter);
                }
            }
        }
    }
}
