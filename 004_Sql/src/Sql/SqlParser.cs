/*
 * Turns a sequence of token numbers into a tree of statement nodes, using a table-driven
 * shift/reduce parser built on ParserBase. OnStart fills the inherited tables: States, Rules and
 * SymbolNames. The private static helpers only build the integer arrays those tables are made
 * from. Whenever a rule is reduced, OnReduce reads the values of that rule's symbols off the value
 * stack through StackValue and stores the node, expression, condition or flag it builds in
 * CurrentValue. Rule 3 closes a whole input and stores the finished StatementBlock, which
 * SqlRootNode exposes.
 */
using System;
using Mapping;

namespace Sql
{
	/// <summary>
	/// The grammar is carried entirely as data, and OnReduce's case numbers must match the indices
	/// of Rules. ColumnValue is the value kept for each stack symbol. OnReduce uses its Node,
	/// Expression, Condition, Text, Flag, Flags, JoinKind, IntegerValue, NumberValue and DateValue
	/// members.
	/// </summary>
	internal class SqlParser : ParserBase<ColumnValue>
	{
		/// <summary>
		/// Token/state pairs that begin a literal. Each of the ten tokens goes to a state that
		/// reduces one of rules 222 to 232 into the literal nonterminal -70, except 45. Token 45
		/// goes to state 46, which waits for 152 or 153 to form a negated number. States use this
		/// array only through Join, OperandShifts or ConditionShifts, and each of these copies it
		/// into a new array.
		/// </summary>
		private static readonly int[] LiteralShifts = { 148, 41, 150, 42, 155, 43, 152, 44, 153, 45, 45, 46, 154, 49, 156, 50, 134, 51, 135, 52 };
		/// <summary>
		/// Token/state pairs for the 21 function-like tokens. Every token except 117 leads to a
		/// state that accepts only 40 next, followed by arguments and one of rules 184 or 198 to
		/// 218. Token 117 leads to state 135 and the two forms of rules 182 and 183, which have no
		/// 40.
		/// </summary>
		private static readonly int[] FunctionShifts = { 97, 54, 124, 60, 125, 64, 126, 68, 127, 72, 116, 77, 123, 80, 128, 84, 129, 88, 130, 92, 131, 100, 132, 104, 133, 108, 108, 112, 109, 115, 93, 118, 110, 122, 111, 125, 136, 128, 117, 135, 121, 143 };
		/// <summary>
		/// The five binary operator tokens, sent to states 24, 26, 28, 30 and 32. Each of those
		/// states reads a right operand and reduces rule 129, 130, 131, 132 or 133. This array is
		/// joined into the states where a finished operand may still be extended.
		/// </summary>
		private static readonly int[] OperatorShifts = { 43, 24, 45, 26, 42, 28, 47, 30, 37, 32 };
		/// <summary>
		/// Tokens that start a predicate with no left operand (rules 168 to 181), plus 40 for the
		/// grouped form of rule 152 and 151 for rule 153. States 424, 426, 428 and 464 use it.
		/// </summary>
		private static readonly int[] PredicateShifts = { 61, 431, 142, 433, 60, 435, 62, 437, 144, 439, 143, 441, 141, 443, 84, 445, 146, 454, 145, 458, 40, 464, 151, 467 };
		/// <summary>
		/// Lookaheads on which a finished operand stops growing and is reduced. States 25 and 27
		/// use it for rules 129 and 130, and state 35 uses it for rule 219. Any token that can
		/// legally follow an operand must appear here, or those states have no action for it.
		/// </summary>
		private static readonly int[] ExpressionFollow = { 71, 99, 70, 44, 105, 106, 64, 59, 41, 118, 122, 120, 119, 61, 142, 60, 62, 144, 143, 141, 84, 146, 145, 140, 139, 101, 72, 73, 74, 75, 78, 102, 104 };
		/// <summary>
		/// Lookaheads that end a comparison. It holds no operator token, so for a 61 b 43 c the 43
		/// is shifted and b 43 c is built before rule 154 reduces. It is used for rules 154 to 159
		/// and for rule 139 in state 212.
		/// </summary>
		private static readonly int[] ComparisonFollow = { 120, 140, 139, 41, 101, 64, 59, 72, 73, 74, 75, 44, 78, 102, 104 };

		/// <summary>
		/// Assigned only in case 3. It keeps its default null until an input reaches rule 3, and
		/// nothing in this class clears it afterwards.
		/// </summary>
		private StatementBlock _sqlRootNode;

		public SqlParser() {}

		/// <summary>
		/// The StatementBlock from the last input that reduced rule 3, or null if none has.
		/// </summary>
		public StatementBlock SqlRootNode
		{
			get { return _sqlRootNode; }
		}

		/// <summary>
		/// Concatenates the parts, in argument order, into one new array. For example, Join({1, 2},
		/// {}, {3}) gives {1, 2, 3}. The result is a fresh array even for a single part, so no
		/// table is handed one of the static arrays itself. With no parts the result is empty.
		/// </summary>
		private static int[] Join(params int[][] parts)
		{
			int length = 0;
			foreach (int[] part in parts)
				length += part.Length;
			int[] result = new int[length];
			int offset = 0;
			foreach (int[] part in parts)
			{
				part.CopyTo(result, offset);
				offset += part.Length;
			}
			return result;
		}

		/// <summary>
		/// Pairs every lookahead token with the same action. Callers pass the negated rule number:
		/// Reduce(-129, 44, 64) gives {44, -129, 64, -129}, which makes a state reduce rule 129 on
		/// either token.
		/// </summary>
		private static int[] Reduce(int rule, params int[] tokens)
		{
			int[] result = new int[tokens.Length * 2];
			for (int i = 0; i < tokens.Length; i++)
			{
				result[2 * i] = tokens[i];
				result[2 * i + 1] = rule;
			}
			return result;
		}

		/// <summary>
		/// Shift entries for a state where an operand (-68) may begin. Token 149 goes to 35, where
		/// it becomes a column reference or a table qualifier. Token 151 goes to 39, which reduces
		/// rule 124. Literal and function tokens follow, then the extra pairs, which must be whole
		/// token/state pairs. OperandShifts(42, 300) thus lets a select column be 42 alone (rule
		/// 79).
		/// </summary>
		private static int[] OperandShifts(params int[] extra)
		{
			return Join(new int[] { 149, 35, 151, 39 }, LiteralShifts, FunctionShifts, extra);
		}

		/// <summary>
		/// Like OperandShifts, except that 151 goes to state 212 instead of 39, because at the
		/// start of a condition 151 may be an operand or a complete condition. The added tokens 84,
		/// 40 and 112 begin the rule 137 form, the rule 138 form that wraps a condition in 40 and
		/// 41, and the rule 140 to 144 forms.
		/// </summary>
		private static int[] ConditionShifts()
		{
			return Join(new int[] { 149, 35, 151, 212 }, LiteralShifts, FunctionShifts, new int[] { 84, 213, 40, 215, 112, 218 });
		}

		/// <summary>
		/// Goto entries after an operand part is reduced. Only -68 moves to the caller's target.
		/// Nonterminals -71, -70, -63, -54 and -45 go to states 34, 40, 53, 76 and 134, and each of
		/// those reduces straight to -68 (rules 123 and 125 to 128). Nonterminal -69 goes to 36,
		/// which needs 46 and then 149 to form the qualified column reference of rule 220.
		/// </summary>
		private static int[] OperandGotos(int target)
		{
			return new int[] { -68, target, -71, 34, -69, 36, -70, 40, -63, 53, -54, 76, -45, 134 };
		}

		/// <summary>
		/// Nonterminal -64 goes to the caller's target. A comparison (-66) goes to 174, which
		/// reduces rule 134 into -64. A finished operand goes to 175, the state that expects a
		/// comparison token after a left side.
		/// </summary>
		private static int[] ConditionGotos(int target)
		{
			return Join(new int[] { -64, target, -66, 174 }, OperandGotos(175));
		}

		/// <summary>
		/// Reads the value of one symbol of the rule being reduced, counting back from
		/// ValueStack.Top. Depth 1 is the rightmost symbol and depth n is the first symbol of an
		/// n-symbol rule. For rule 5 (-2 59 -3), depth 3 is the existing block, depth 2 is the 59
		/// separator and depth 1 is the new statement.
		/// </summary>
		private ColumnValue StackValue(int depth)
		{
			return ValueStack.Items[ValueStack.Top - depth];
		}

		/// <summary>
		/// States is indexed by state number. In each table a token is paired with an action:
		/// positive actions are state numbers, and negative ones match indices of Rules. State 8
		/// shows this: it maps its tokens to -96, Rules[96] is the empty body of -60, and its goto
		/// for -60 is state 9. An optional second array maps nonterminals to the state entered
		/// after they are reduced, and a single number stands alone where one action covers the
		/// whole state.
		/// </summary>
		protected override void OnStart()
		{
			// Token 64 ends rules 1 and 3, and in state 0 it triggers the empty rule 2, so every
			// accepted input ends with it.
			EofToken = 63;
			AcceptToken = 64;
			// Entries 0 to 475 are all assigned below, so every target state named in a table must
			// stay under 476.
			States = new IntMappingTable[476];
			// Start state. Each statement's leading token shifts into its own branch: 66 to 8, 65
			// to 305, 67 to 308, and so on. Token 64 alone reduces rule 2 for an input with no
			// statements. The gotos send each finished statement nonterminal, -4 to -17, to a
			// state that reduces it to -3 through one of rules 6 to 19.
			SetState(0, new IntMappingTable(new int[] { 66, 8, 65, 305, 67, 308, 91, 367, 107, 387, 94, 397, 98, 411, 100, 417, 137, 424, 138, 470, 64, -2 }, new int[] { -1, 1, -2, 3, -3, 475, -4, 7, -5, 304, -6, 307, -7, 366, -15, 386, -8, 392, -9, 393, -10, 394, -11, 395, -12, 396, -13, 410, -14, 416, -16, 423, -17, 469 }));
			SetState(1, new IntMappingTable(new int[] { 64, 2 }));
			SetState(2, new IntMappingTable(-1));
			// After a statement list, 64 leads to state 4, which reduces rule 3 and finishes the
			// input. Token 59 leads to state 5, which must see another statement. State 5 has no
			// entry for 64, so a 59 directly before 64 matches no rule.
			SetState(3, new IntMappingTable(new int[] { 64, 4, 59, 5 }));
			SetState(4, new IntMappingTable(-3));
			SetState(5, new IntMappingTable(new int[] { 66, 8, 65, 305, 67, 308, 91, 367, 107, 387, 94, 397, 98, 411, 100, 417, 137, 424, 138, 470 }, new int[] { -3, 6, -4, 7, -5, 304, -6, 307, -7, 366, -15, 386, -8, 392, -9, 393, -10, 394, -11, 395, -12, 396, -13, 410, -14, 416, -16, 423, -17, 469 }));
			SetState(6, new IntMappingTable(-5));
			SetState(7, new IntMappingTable(-6));
			// After 66, token 114 shifts to 303, which reduces rule 97 and sets the flag true. Any
			// token that can begin a select column reduces the empty rule 96 instead, so -60 is
			// optional. State 9 does the same for 115 and -61 with rules 98 and 99. Case 72 stores
			// the two flags as Distinct and Transpose.
			SetState(8, new IntMappingTable(new int[] { 114, 303, 115, -96, 149, -96, 151, -96, 148, -96, 150, -96, 155, -96, 152, -96, 153, -96, 45, -96, 154, -96, 156, -96, 134, -96, 135, -96, 97, -96, 124, -96, 125, -96, 126, -96, 127, -96, 116, -96, 123, -96, 128, -96, 129, -96, 130, -96, 131, -96, 132, -96, 133, -96, 108, -96, 109, -96, 93, -96, 110, -96, 111, -96, 136, -96, 117, -96, 121, -96, 42, -96 }, new int[] { -60, 9 }));
			SetState(9, new IntMappingTable(new int[] { 115, 302, 149, -98, 151, -98, 148, -98, 150, -98, 155, -98, 152, -98, 153, -98, 45, -98, 154, -98, 156, -98, 134, -98, 135, -98, 97, -98, 124, -98, 125, -98, 126, -98, 127, -98, 116, -98, 123, -98, 128, -98, 129, -98, 130, -98, 131, -98, 132, -98, 133, -98, 108, -98, 109, -98, 93, -98, 110, -98, 111, -98, 136, -98, 117, -98, 121, -98, 42, -98 }, new int[] { -61, 10 }));
			// Select column list. OperandShifts(42, 300) allows 42 as a whole column (rule 79).
			// Each column reaches -33, and the list -18 goes to 11, which needs 70 before the
			// table list or 44 for another column.
			SetState(10, new IntMappingTable(OperandShifts(42, 300), Join(new int[] { -18, 11, -33, 301 }, OperandGotos(283))));
			SetState(11, new IntMappingTable(new int[] { 70, 12, 44, 281 }));
			SetState(12, new IntMappingTable(new int[] { 149, 256, 40, 275 }, new int[] { -19, 13, -34, 280, -35, 274, -69, 253 }));
			// The optional clauses after the tables are tried in rule 72's order: -43, -29, -44,
			// -30. Each state shifts the clause's leading token if present, and otherwise reduces
			// the clause's empty rule on any allowed follower. For example, with only 101 after
			// the tables, states 13, 14 and 15 reduce rules 100, 104 and 102 in turn, and state 16
			// then shifts 101.
			SetState(13, new IntMappingTable(new int[] { 44, 247, 78, 278, 102, -100, 104, -100, 101, -100, 64, -100, 59, -100, 41, -100 }, new int[] { -43, 14 }));
			SetState(14, new IntMappingTable(new int[] { 102, 239, 104, -104, 101, -104, 64, -104, 59, -104, 41, -104 }, new int[] { -29, 15 }));
			SetState(15, new IntMappingTable(new int[] { 104, 237, 101, -102, 64, -102, 59, -102, 41, -102 }, new int[] { -44, 16 }));
			SetState(16, new IntMappingTable(new int[] { 101, 18, 64, -113, 59, -113, 41, -113 }, new int[] { -30, 17 }));
			SetState(17, new IntMappingTable(-72));
			SetState(18, new IntMappingTable(new int[] { 103, 19 }));
			// Order list. Each item becomes -41 and the list -40, and state 20 takes 44 for
			// another item or reduces rule 114 on a follower.
			SetState(19, new IntMappingTable(OperandShifts(), Join(new int[] { -40, 20, -41, 236 }, OperandGotos(23))));
			SetState(20, new IntMappingTable(new int[] { 44, 21, 64, -114, 59, -114, 41, -114 }));
			SetState(21, new IntMappingTable(OperandShifts(), Join(new int[] { -41, 22 }, OperandGotos(23))));
			SetState(22, new IntMappingTable(-116));
			// After an order item's expression, operators extend it, 105 and 106 pick rules 118
			// and 119, and 44 or an end token reduces rule 117 with no mode.
			SetState(23, new IntMappingTable(Join(OperatorShifts, new int[] { 105, 234, 106, 235, 44, -117, 64, -117, 59, -117, 41, -117 })));
			SetState(24, new IntMappingTable(OperandShifts(), OperandGotos(25)));
			// After operand 43 operand, both 43 and 45 reduce rule 129 first, so the two group
			// left. Tokens 42, 47 and 37 shift, so rules 131 to 133 bind tighter. For a 43 b 42 c,
			// 42 is shifted here and b 42 c is built before the sum. For a 43 b 45 c, a 43 b is
			// reduced first.
			SetState(25, new IntMappingTable(Join(new int[] { 43, -129, 45, -129, 42, 28, 47, 30, 37, 32 }, Reduce(-129, ExpressionFollow))));
			SetState(26, new IntMappingTable(OperandShifts(), OperandGotos(27)));
			SetState(27, new IntMappingTable(Join(new int[] { 43, -130, 45, -130, 42, 28, 47, 30, 37, 32 }, Reduce(-130, ExpressionFollow))));
			SetState(28, new IntMappingTable(OperandShifts(), OperandGotos(29)));
			// Rules 131, 132 and 133 reduce on any lookahead (states 29, 31 and 33), so their
			// right operand is never extended by a following operator and all three group left.
			SetState(29, new IntMappingTable(-131));
			SetState(30, new IntMappingTable(OperandShifts(), OperandGotos(31)));
			SetState(31, new IntMappingTable(-132));
			SetState(32, new IntMappingTable(OperandShifts(), OperandGotos(33)));
			SetState(33, new IntMappingTable(-133));
			SetState(34, new IntMappingTable(-123));
			// After 149 in operand position, 46 reduces rule 221, so the 149 becomes a
			// TableIdentifier that states 36 to 38 complete into rule 220. Operator and follow
			// tokens reduce rule 219 into a plain ColumnRef.
			SetState(35, new IntMappingTable(Join(Reduce(-219, 43, 45, 42, 47, 37), Reduce(-219, ExpressionFollow), new int[] { 46, -221 })));
			SetState(36, new IntMappingTable(new int[] { 46, 37 }));
			SetState(37, new IntMappingTable(new int[] { 149, 38 }));
			SetState(38, new IntMappingTable(-220));
			SetState(39, new IntMappingTable(-124));
			SetState(40, new IntMappingTable(-125));
			SetState(41, new IntMappingTable(-222));
			SetState(42, new IntMappingTable(-223));
			SetState(43, new IntMappingTable(-224));
			SetState(44, new IntMappingTable(-225));
			SetState(45, new IntMappingTable(-226));
			SetState(46, new IntMappingTable(new int[] { 152, 47, 153, 48 }));
			SetState(47, new IntMappingTable(-227));
			SetState(48, new IntMappingTable(-228));
			SetState(49, new IntMappingTable(-229));
			SetState(50, new IntMappingTable(-230));
			SetState(51, new IntMappingTable(-231));
			SetState(52, new IntMappingTable(-232));
			SetState(53, new IntMappingTable(-126));
			SetState(54, new IntMappingTable(new int[] { 40, 55 }));
			// After 97 40, token 42 goes to 58 and then rule 199, which has no argument
			// expression. Any operand goes through 56 to rule 198.
			SetState(55, new IntMappingTable(Join(new int[] { 42, 58 }, OperandShifts()), OperandGotos(56)));
			SetState(56, new IntMappingTable(Join(new int[] { 41, 57 }, OperatorShifts)));
			SetState(57, new IntMappingTable(-198));
			SetState(58, new IntMappingTable(new int[] { 41, 59 }));
			SetState(59, new IntMappingTable(-199));
			SetState(60, new IntMappingTable(new int[] { 40, 61 }));
			SetState(61, new IntMappingTable(OperandShifts(), OperandGotos(62)));
			SetState(62, new IntMappingTable(Join(new int[] { 41, 63 }, OperatorShifts)));
			SetState(63, new IntMappingTable(-200));
			SetState(64, new IntMappingTable(new int[] { 40, 65 }));
			SetState(65, new IntMappingTable(OperandShifts(), OperandGotos(66)));
			SetState(66, new IntMappingTable(Join(new int[] { 41, 67 }, OperatorShifts)));
			SetState(67, new IntMappingTable(-201));
			SetState(68, new IntMappingTable(new int[] { 40, 69 }));
			SetState(69, new IntMappingTable(OperandShifts(), OperandGotos(70)));
			SetState(70, new IntMappingTable(Join(new int[] { 41, 71 }, OperatorShifts)));
			SetState(71, new IntMappingTable(-202));
			SetState(72, new IntMappingTable(new int[] { 40, 73 }));
			SetState(73, new IntMappingTable(OperandShifts(), OperandGotos(74)));
			SetState(74, new IntMappingTable(Join(new int[] { 41, 75 }, OperatorShifts)));
			SetState(75, new IntMappingTable(-203));
			SetState(76, new IntMappingTable(-127));
			SetState(77, new IntMappingTable(new int[] { 40, 78 }));
			SetState(78, new IntMappingTable(new int[] { 41, 79 }));
			SetState(79, new IntMappingTable(-204));
			SetState(80, new IntMappingTable(new int[] { 40, 81 }));
			SetState(81, new IntMappingTable(OperandShifts(), OperandGotos(82)));
			SetState(82, new IntMappingTable(Join(new int[] { 41, 83 }, OperatorShifts)));
			SetState(83, new IntMappingTable(-205));
			SetState(84, new IntMappingTable(new int[] { 40, 85 }));
			SetState(85, new IntMappingTable(OperandShifts(), OperandGotos(86)));
			SetState(86, new IntMappingTable(Join(new int[] { 41, 87 }, OperatorShifts)));
			SetState(87, new IntMappingTable(-206));
			SetState(88, new IntMappingTable(new int[] { 40, 89 }));
			SetState(89, new IntMappingTable(OperandShifts(), OperandGotos(90)));
			SetState(90, new IntMappingTable(Join(new int[] { 41, 91 }, OperatorShifts)));
			SetState(91, new IntMappingTable(-207));
			SetState(92, new IntMappingTable(new int[] { 40, 93 }));
			SetState(93, new IntMappingTable(OperandShifts(), OperandGotos(94)));
			SetState(94, new IntMappingTable(Join(new int[] { 44, 95 }, OperatorShifts)));
			SetState(95, new IntMappingTable(OperandShifts(), OperandGotos(96)));
			// Token 130 takes two or three arguments. After the second, 44 goes on to a third
			// (rule 208), while 41 goes to 233 and rule 209.
			SetState(96, new IntMappingTable(Join(new int[] { 44, 97, 41, 233 }, OperatorShifts)));
			SetState(97, new IntMappingTable(OperandShifts(), OperandGotos(98)));
			SetState(98, new IntMappingTable(Join(new int[] { 41, 99 }, OperatorShifts)));
			SetState(99, new IntMappingTable(-208));
			SetState(100, new IntMappingTable(new int[] { 40, 101 }));
			SetState(101, new IntMappingTable(OperandShifts(), OperandGotos(102)));
			SetState(102, new IntMappingTable(Join(new int[] { 41, 103 }, OperatorShifts)));
			SetState(103, new IntMappingTable(-210));
			SetState(104, new IntMappingTable(new int[] { 40, 105 }));
			SetState(105, new IntMappingTable(OperandShifts(), OperandGotos(106)));
			SetState(106, new IntMappingTable(Join(new int[] { 41, 107 }, OperatorShifts)));
			SetState(107, new IntMappingTable(-211));
			SetState(108, new IntMappingTable(new int[] { 40, 109 }));
			SetState(109, new IntMappingTable(OperandShifts(), OperandGotos(110)));
			SetState(110, new IntMappingTable(Join(new int[] { 41, 111 }, OperatorShifts)));
			SetState(111, new IntMappingTable(-212));
			SetState(112, new IntMappingTable(new int[] { 40, 113 }));
			SetState(113, new IntMappingTable(new int[] { 41, 114 }));
			SetState(114, new IntMappingTable(-213));
			SetState(115, new IntMappingTable(new int[] { 40, 116 }));
			SetState(116, new IntMappingTable(new int[] { 41, 117 }));
			SetState(117, new IntMappingTable(-214));
			SetState(118, new IntMappingTable(new int[] { 40, 119 }));
			SetState(119, new IntMappingTable(new int[] { 149, 35 }, new int[] { -71, 120, -69, 36 }));
			SetState(120, new IntMappingTable(new int[] { 41, 121 }));
			SetState(121, new IntMappingTable(-215));
			SetState(122, new IntMappingTable(new int[] { 40, 123 }));
			SetState(123, new IntMappingTable(new int[] { 41, 124 }));
			SetState(124, new IntMappingTable(-216));
			SetState(125, new IntMappingTable(new int[] { 40, 126 }));
			SetState(126, new IntMappingTable(new int[] { 41, 127 }));
			SetState(127, new IntMappingTable(-217));
			SetState(128, new IntMappingTable(new int[] { 40, 129 }));
			SetState(129, new IntMappingTable(OperandShifts(), OperandGotos(130)));
			SetState(130, new IntMappingTable(Join(new int[] { 44, 131 }, OperatorShifts)));
			SetState(131, new IntMappingTable(OperandShifts(), OperandGotos(132)));
			SetState(132, new IntMappingTable(Join(new int[] { 41, 133 }, OperatorShifts)));
			SetState(133, new IntMappingTable(-218));
			SetState(134, new IntMappingTable(-128));
			// After 117 the next token picks the form. An operand leads to rule 182, whose 118
			// branches compare expressions (-46, rule 185). A 118 at once leads to 166, where each
			// branch holds a full condition (-47, rule 188).
			SetState(135, new IntMappingTable(OperandShifts(118, 166), new int[] { -68, 136, -51, 162, -71, 34, -69, 36, -70, 40, -63, 53, -54, 76, -45, 134, -47, 232 }));
			SetState(136, new IntMappingTable(Join(OperatorShifts, new int[] { 118, 157 }), new int[] { -50, 137, -46, 161 }));
			SetState(137, new IntMappingTable(new int[] { 119, 141, 118, 157, 122, -191 }, new int[] { -48, 138, -46, 140 }));
			SetState(138, new IntMappingTable(new int[] { 122, 139 }));
			SetState(139, new IntMappingTable(-182));
			SetState(140, new IntMappingTable(-187));
			SetState(141, new IntMappingTable(OperandShifts(), OperandGotos(142)));
			SetState(142, new IntMappingTable(Join(OperatorShifts, new int[] { 122, -192 })));
			SetState(143, new IntMappingTable(new int[] { 40, 144 }));
			SetState(144, new IntMappingTable(OperandShifts(), OperandGotos(145)));
			SetState(145, new IntMappingTable(Join(new int[] { 44, 146 }, OperatorShifts)));
			SetState(146, new IntMappingTable(OperandShifts(), Join(new int[] { -52, 147, -49, 155 }, OperandGotos(156))));
			// After the pair list of the rule 184 form, 44 starts another element, and 41 reduces
			// the empty rule 196. In state 152 a lone extra operand is settled by the next token:
			// 44 makes it the first half of a pair (153), and 41 makes it the trailing operand
			// through rule 197.
			SetState(147, new IntMappingTable(new int[] { 44, 150, 41, -196 }, new int[] { -53, 148 }));
			SetState(148, new IntMappingTable(new int[] { 41, 149 }));
			SetState(149, new IntMappingTable(-184));
			SetState(150, new IntMappingTable(OperandShifts(), Join(new int[] { -49, 151 }, OperandGotos(152))));
			SetState(151, new IntMappingTable(-195));
			SetState(152, new IntMappingTable(Join(new int[] { 44, 153 }, OperatorShifts, new int[] { 41, -197 })));
			SetState(153, new IntMappingTable(OperandShifts(), OperandGotos(154)));
			SetState(154, new IntMappingTable(Join(OperatorShifts, new int[] { 44, -193, 41, -193 })));
			SetState(155, new IntMappingTable(-194));
			SetState(156, new IntMappingTable(Join(new int[] { 44, 153 }, OperatorShifts)));
			SetState(157, new IntMappingTable(OperandShifts(), OperandGotos(158)));
			SetState(158, new IntMappingTable(Join(new int[] { 120, 159 }, OperatorShifts)));
			// After 102 103, token 42 alone leads to 245 and rule 106. Otherwise an expression
			// list starts at 246 (rule 107), and state 243 reduces the empty rule 108 after each
			// later expression.
			SetState(159, new IntMappingTable(OperandShifts(), OperandGotos(160)));
			SetState(160, new IntMappingTable(Join(OperatorShifts, new int[] { 119, -185, 118, -185, 122, -185 })));
			SetState(161, new IntMappingTable(-186));
			SetState(162, new IntMappingTable(new int[] { 119, 141, 118, 166, 122, -191 }, new int[] { -48, 163, -47, 165 }));
			SetState(163, new IntMappingTable(new int[] { 122, 164 }));
			SetState(164, new IntMappingTable(-183));
			SetState(165, new IntMappingTable(-190));
			SetState(166, new IntMappingTable(ConditionShifts(), ConditionGotos(167)));
			SetState(167, new IntMappingTable(new int[] { 120, 168, 140, 170, 139, 172 }));
			SetState(168, new IntMappingTable(OperandShifts(), OperandGotos(169)));
			SetState(169, new IntMappingTable(Join(OperatorShifts, new int[] { 119, -188, 118, -188, 122, -188 })));
			SetState(170, new IntMappingTable(ConditionShifts(), ConditionGotos(171)));
			SetState(171, new IntMappingTable(-135));
			SetState(172, new IntMappingTable(ConditionShifts(), ConditionGotos(173)));
			// After condition 139 condition, token 140 shifts, so rule 135 binds tighter than rule
			// 136. Any other follower reduces rule 136. State 171 reduces rule 135 on every token,
			// so both group left: a 139 b 140 c is a 139 (b 140 c).
			SetState(173, new IntMappingTable(new int[] { 140, 170, 139, -136, 120, -136, 41, -136, 101, -136, 64, -136, 59, -136, 72, -136, 73, -136, 74, -136, 75, -136, 44, -136, 78, -136, 102, -136, 104, -136 }));
			SetState(174, new IntMappingTable(-134));
			// The left side of a comparison is complete. Tokens 61, 142, 60, 62, 144 and 143 each
			// lead to a right operand and one of rules 154 to 159. Token 141 needs a literal (rule
			// 160). Token 84 must be followed by 141 or 145, token 146 by 156 or 84 156, and token
			// 145 by 40 and either an operand list or a -4 statement.
			SetState(175, new IntMappingTable(Join(new int[] { 61, 176 }, OperatorShifts, new int[] { 142, 178, 60, 180, 62, 182, 144, 184, 143, 186, 141, 188, 84, 190, 146, 202, 145, 206 })));
			SetState(176, new IntMappingTable(OperandShifts(), OperandGotos(177)));
			SetState(177, new IntMappingTable(Join(OperatorShifts, Reduce(-154, ComparisonFollow))));
			SetState(178, new IntMappingTable(OperandShifts(), OperandGotos(179)));
			SetState(179, new IntMappingTable(Join(OperatorShifts, Reduce(-155, ComparisonFollow))));
			SetState(180, new IntMappingTable(OperandShifts(), OperandGotos(181)));
			SetState(181, new IntMappingTable(Join(OperatorShifts, Reduce(-156, ComparisonFollow))));
			SetState(182, new IntMappingTable(OperandShifts(), OperandGotos(183)));
			SetState(183, new IntMappingTable(Join(OperatorShifts, Reduce(-157, ComparisonFollow))));
			SetState(184, new IntMappingTable(OperandShifts(), OperandGotos(185)));
			SetState(185, new IntMappingTable(Join(OperatorShifts, Reduce(-158, ComparisonFollow))));
			SetState(186, new IntMappingTable(OperandShifts(), OperandGotos(187)));
			SetState(187, new IntMappingTable(Join(OperatorShifts, Reduce(-159, ComparisonFollow))));
			SetState(188, new IntMappingTable(Join(LiteralShifts), new int[] { -70, 189 }));
			SetState(189, new IntMappingTable(-160));
			SetState(190, new IntMappingTable(new int[] { 141, 191, 145, 193 }));
			SetState(191, new IntMappingTable(Join(LiteralShifts), new int[] { -70, 192 }));
			SetState(192, new IntMappingTable(-161));
			SetState(193, new IntMappingTable(new int[] { 40, 194 }));
			// After 145 40, token 66 starts a nested -4 statement (rule 166). An operand starts an
			// OperandList (rules 145 and 146), and 195 then takes 44 for another operand or 41 to
			// finish.
			SetState(194, new IntMappingTable(OperandShifts(66, 8), Join(new int[] { -37, 195, -4, 199 }, OperandGotos(201))));
			SetState(195, new IntMappingTable(new int[] { 41, 196, 44, 197 }));
			SetState(196, new IntMappingTable(-165));
			SetState(197, new IntMappingTable(OperandShifts(), OperandGotos(198)));
			SetState(198, new IntMappingTable(Join(OperatorShifts, new int[] { 41, -146, 44, -146 })));
			SetState(199, new IntMappingTable(new int[] { 41, 200 }));
			SetState(200, new IntMappingTable(-167));
			SetState(201, new IntMappingTable(Join(OperatorShifts, new int[] { 41, -145, 44, -145 })));
			SetState(202, new IntMappingTable(new int[] { 156, 203, 84, 204 }));
			SetState(203, new IntMappingTable(-162));
			SetState(204, new IntMappingTable(new int[] { 156, 205 }));
			SetState(205, new IntMappingTable(-163));
			SetState(206, new IntMappingTable(new int[] { 40, 207 }));
			SetState(207, new IntMappingTable(OperandShifts(66, 8), Join(new int[] { -37, 208, -4, 210 }, OperandGotos(201))));
			SetState(208, new IntMappingTable(new int[] { 41, 209, 44, 197 }));
			SetState(209, new IntMappingTable(-164));
			SetState(210, new IntMappingTable(new int[] { 41, 211 }));
			SetState(211, new IntMappingTable(-166));
			// Token 151 at the start of a condition is ambiguous, and the next token settles it.
			// Arithmetic or comparison tokens reduce rule 124, making it a SqlNamedExpression left
			// operand. Tokens in ComparisonFollow reduce rule 139, making it a whole SqlIdentifier
			// condition.
			SetState(212, new IntMappingTable(Join(Reduce(-124, 61, 43, 45, 42, 47, 37, 142, 60, 62, 144, 143, 141, 84, 146, 145), Reduce(-139, ComparisonFollow))));
			SetState(213, new IntMappingTable(ConditionShifts(), ConditionGotos(214)));
			SetState(214, new IntMappingTable(-137));
			SetState(215, new IntMappingTable(ConditionShifts(), ConditionGotos(216)));
			SetState(216, new IntMappingTable(new int[] { 41, 217, 140, 170, 139, 172 }));
			SetState(217, new IntMappingTable(-138));
			SetState(218, new IntMappingTable(new int[] { 40, 219 }));
			// After 112 40, a 41 at once gives rule 140, a literal gives rule 141, and 151 gives
			// rule 142. A column reference (149 through 35 and -71) leads to 225, which takes 41
			// (rule 144) or two more literals, each preceded by 44 (rule 143).
			SetState(219, new IntMappingTable(Join(new int[] { 41, 220, 151, 223 }, LiteralShifts, new int[] { 149, 35 }), new int[] { -70, 221, -71, 225, -69, 36 }));
			SetState(220, new IntMappingTable(-140));
			SetState(221, new IntMappingTable(new int[] { 41, 222 }));
			SetState(222, new IntMappingTable(-141));
			SetState(223, new IntMappingTable(new int[] { 41, 224 }));
			SetState(224, new IntMappingTable(-142));
			SetState(225, new IntMappingTable(new int[] { 44, 226, 41, 231 }));
			SetState(226, new IntMappingTable(Join(LiteralShifts), new int[] { -70, 227 }));
			SetState(227, new IntMappingTable(new int[] { 44, 228 }));
			SetState(228, new IntMappingTable(Join(LiteralShifts), new int[] { -70, 229 }));
			SetState(229, new IntMappingTable(new int[] { 41, 230 }));
			SetState(230, new IntMappingTable(-143));
			SetState(231, new IntMappingTable(-144));
			SetState(232, new IntMappingTable(-189));
			SetState(233, new IntMappingTable(-209));
			SetState(234, new IntMappingTable(-118));
			SetState(235, new IntMappingTable(-119));
			SetState(236, new IntMappingTable(-115));
			SetState(237, new IntMappingTable(ConditionShifts(), ConditionGotos(238)));
			SetState(238, new IntMappingTable(new int[] { 140, 170, 139, 172, 101, -103, 64, -103, 59, -103, 41, -103 }));
			SetState(239, new IntMappingTable(new int[] { 103, 240 }));
			SetState(240, new IntMappingTable(Join(new int[] { 42, 245 }, OperandShifts()), Join(new int[] { -39, 241 }, OperandGotos(246))));
			SetState(241, new IntMappingTable(new int[] { 44, 242, 104, -105, 101, -105, 64, -105, 59, -105, 41, -105 }));
			SetState(242, new IntMappingTable(OperandShifts(), OperandGotos(243)));
			SetState(243, new IntMappingTable(Join(OperatorShifts, new int[] { 44, -108, 104, -108, 101, -108, 64, -108, 59, -108, 41, -108 }), new int[] { -73, 244 }));
			SetState(244, new IntMappingTable(-109));
			SetState(245, new IntMappingTable(-106));
			SetState(246, new IntMappingTable(Join(OperatorShifts, new int[] { 44, -107, 104, -107, 101, -107, 64, -107, 59, -107, 41, -107 })));
			SetState(247, new IntMappingTable(new int[] { 149, 256, 40, 275 }, new int[] { -34, 248, -35, 274, -69, 253 }));
			// After a further table entry, tokens 72 to 75 begin a join kind (-62), and the next
			// table must be followed by 77 and a condition (rule 88). Follow tokens reduce rule 81
			// and add the entry to the list.
			SetState(248, new IntMappingTable(new int[] { 72, 263, 73, 264, 74, 266, 75, 270, 44, -81, 78, -81, 102, -81, 104, -81, 101, -81, 64, -81, 59, -81, 41, -81 }, new int[] { -62, 249 }));
			SetState(249, new IntMappingTable(new int[] { 149, 256, 40, 257 }, new int[] { -35, 250, -69, 253 }));
			SetState(250, new IntMappingTable(new int[] { 77, 251 }));
			SetState(251, new IntMappingTable(ConditionShifts(), ConditionGotos(252)));
			SetState(252, new IntMappingTable(new int[] { 140, 170, 139, 172, 72, -88, 73, -88, 74, -88, 75, -88, 44, -88, 78, -88, 102, -88, 104, -88, 101, -88, 64, -88, 59, -88, 41, -88 }));
			SetState(253, new IntMappingTable(new int[] { 71, 254, 72, -82, 73, -82, 74, -82, 75, -82, 44, -82, 78, -82, 102, -82, 104, -82, 101, -82, 64, -82, 59, -82, 41, -82, 77, -82 }));
			SetState(254, new IntMappingTable(new int[] { 149, 255 }));
			SetState(255, new IntMappingTable(-83));
			SetState(256, new IntMappingTable(-221));
			SetState(257, new IntMappingTable(new int[] { 66, 8 }, new int[] { -4, 258 }));
			SetState(258, new IntMappingTable(new int[] { 41, 259 }));
			SetState(259, new IntMappingTable(new int[] { 71, 260, 149, 262, 72, -84, 73, -84, 74, -84, 75, -84, 44, -84, 78, -84, 102, -84, 104, -84, 101, -84, 64, -84, 59, -84, 41, -84, 77, -84 }));
			SetState(260, new IntMappingTable(new int[] { 149, 261 }));
			SetState(261, new IntMappingTable(-85));
			SetState(262, new IntMappingTable(-86));
			SetState(263, new IntMappingTable(-90));
			SetState(264, new IntMappingTable(new int[] { 72, 265 }));
			SetState(265, new IntMappingTable(-91));
			SetState(266, new IntMappingTable(new int[] { 72, 267, 76, 268 }));
			SetState(267, new IntMappingTable(-92));
			SetState(268, new IntMappingTable(new int[] { 72, 269 }));
			SetState(269, new IntMappingTable(-93));
			SetState(270, new IntMappingTable(new int[] { 72, 271, 76, 272 }));
			SetState(271, new IntMappingTable(-94));
			SetState(272, new IntMappingTable(new int[] { 72, 273 }));
			SetState(273, new IntMappingTable(-95));
			SetState(274, new IntMappingTable(-87));
			// A 40 in table position may hold a nested -4 statement (66, then rules 84 to 86) or a
			// grouped join (rule 89); state 276 closes the latter with 41.
			SetState(275, new IntMappingTable(new int[] { 66, 8, 149, 256, 40, 275 }, new int[] { -4, 258, -34, 276, -35, 274, -69, 253 }));
			SetState(276, new IntMappingTable(new int[] { 41, 277, 72, 263, 73, 264, 74, 266, 75, 270 }, new int[] { -62, 249 }));
			SetState(277, new IntMappingTable(-89));
			SetState(278, new IntMappingTable(ConditionShifts(), ConditionGotos(279)));
			SetState(279, new IntMappingTable(new int[] { 140, 170, 139, 172, 102, -101, 104, -101, 101, -101, 64, -101, 59, -101, 41, -101 }));
			SetState(280, new IntMappingTable(new int[] { 72, 263, 73, 264, 74, 266, 75, 270, 44, -80, 78, -80, 102, -80, 104, -80, 101, -80, 64, -80, 59, -80, 41, -80 }, new int[] { -62, 249 }));
			SetState(281, new IntMappingTable(OperandShifts(42, 300), Join(new int[] { -33, 282 }, OperandGotos(283))));
			SetState(282, new IntMappingTable(-74));
			// After a select column's expression, 71 149 gives it a name, 99 40 adds an assignment
			// list, and both may appear in that order. Tokens 70 and 44 end the column through
			// rule 75.
			SetState(283, new IntMappingTable(Join(OperatorShifts, new int[] { 71, 284, 99, 296, 70, -75, 44, -75 })));
			SetState(284, new IntMappingTable(new int[] { 149, 285 }));
			SetState(285, new IntMappingTable(new int[] { 99, 286, 70, -76, 44, -76 }));
			SetState(286, new IntMappingTable(new int[] { 40, 287 }));
			SetState(287, new IntMappingTable(new int[] { 149, 292 }, new int[] { -23, 288, -28, 295 }));
			SetState(288, new IntMappingTable(new int[] { 41, 289, 44, 290 }));
			SetState(289, new IntMappingTable(-78));
			SetState(290, new IntMappingTable(new int[] { 149, 292 }, new int[] { -28, 291 }));
			SetState(291, new IntMappingTable(-28));
			SetState(292, new IntMappingTable(new int[] { 61, 293 }));
			SetState(293, new IntMappingTable(OperandShifts(), OperandGotos(294)));
			SetState(294, new IntMappingTable(Join(OperatorShifts, new int[] { 41, -29, 44, -29, 78, -29, 64, -29, 59, -29 })));
			SetState(295, new IntMappingTable(-27));
			SetState(296, new IntMappingTable(new int[] { 40, 297 }));
			SetState(297, new IntMappingTable(new int[] { 149, 292 }, new int[] { -23, 298, -28, 295 }));
			SetState(298, new IntMappingTable(new int[] { 41, 299, 44, 290 }));
			SetState(299, new IntMappingTable(-77));
			SetState(300, new IntMappingTable(-79));
			SetState(301, new IntMappingTable(-73));
			SetState(302, new IntMappingTable(-99));
			SetState(303, new IntMappingTable(-97));
			SetState(304, new IntMappingTable(-7));
			SetState(305, new IntMappingTable(new int[] { 148, 306 }));
			SetState(306, new IntMappingTable(-20));
			SetState(307, new IntMappingTable(-8));
			// After 67, token 68 leads to table creation (rule 39) and 69 to rule 33. Tokens 79
			// and 93 lead to rule 36: 79 is kept by rule 38 as a true flag, while 93 first reduces
			// the empty rule 37.
			SetState(308, new IntMappingTable(new int[] { 68, 309, 69, 361, 79, 365, 93, -37 }, new int[] { -58, 353 }));
			SetState(309, new IntMappingTable(new int[] { 149, 256 }, new int[] { -69, 310 }));
			SetState(310, new IntMappingTable(new int[] { 40, 311 }));
			// Column definition list. Token 149 starts a full definition (rule 57), and 83 a named
			// rule 51 or 52 entry through rule 54. Tokens 81 and 79 start an unnamed one after the
			// empty rule 53. Tokens 41 and 44 directly reduce the empty rule 58.
			SetState(311, new IntMappingTable(new int[] { 149, 317, 83, 350, 41, -58, 44, -58, 81, -53, 79, -53 }, new int[] { -20, 312, -27, 352, -36, 316, -57, 337 }));
			SetState(312, new IntMappingTable(new int[] { 41, 313, 44, 314 }));
			SetState(313, new IntMappingTable(-39));
			SetState(314, new IntMappingTable(new int[] { 149, 317, 83, 350, 41, -58, 44, -58, 81, -53, 79, -53 }, new int[] { -27, 315, -36, 316, -57, 337 }));
			SetState(315, new IntMappingTable(-49));
			SetState(316, new IntMappingTable(-50));
			SetState(317, new IntMappingTable(new int[] { 85, 331, 86, 332, 87, 333, 88, 334, 89, 335, 90, 336 }, new int[] { -26, 318 }));
			// After a column's data type, tokens 156, 84, 79 and 81 each add one flag (rules 59 to
			// 62), while 80 and the end tokens reduce the empty rule 63. State 319 loops,
			// accepting more flags or 80 followed by a literal (rule 56).
			SetState(318, new IntMappingTable(new int[] { 156, 324, 84, 325, 79, 327, 81, 328, 80, -63, 41, -63, 44, -63, 64, -63, 59, -63 }, new int[] { -55, 319, -56, 330 }));
			SetState(319, new IntMappingTable(new int[] { 80, 322, 156, 324, 84, 325, 79, 327, 81, 328, 41, -55, 44, -55, 64, -55, 59, -55 }, new int[] { -59, 320, -56, 321 }));
			SetState(320, new IntMappingTable(-57));
			SetState(321, new IntMappingTable(-65));
			SetState(322, new IntMappingTable(Join(LiteralShifts), new int[] { -70, 323 }));
			SetState(323, new IntMappingTable(-56));
			SetState(324, new IntMappingTable(-59));
			SetState(325, new IntMappingTable(new int[] { 156, 326 }));
			SetState(326, new IntMappingTable(-60));
			SetState(327, new IntMappingTable(-61));
			SetState(328, new IntMappingTable(new int[] { 82, 329 }));
			SetState(329, new IntMappingTable(-62));
			SetState(330, new IntMappingTable(-64));
			SetState(331, new IntMappingTable(-66));
			SetState(332, new IntMappingTable(-67));
			SetState(333, new IntMappingTable(-68));
			SetState(334, new IntMappingTable(-69));
			SetState(335, new IntMappingTable(-70));
			SetState(336, new IntMappingTable(-71));
			SetState(337, new IntMappingTable(new int[] { 81, 338, 79, 346 }));
			SetState(338, new IntMappingTable(new int[] { 82, 339 }));
			SetState(339, new IntMappingTable(new int[] { 40, 340 }));
			SetState(340, new IntMappingTable(new int[] { 149, 345 }, new int[] { -21, 341 }));
			SetState(341, new IntMappingTable(new int[] { 41, 342, 44, 343 }));
			SetState(342, new IntMappingTable(-51));
			SetState(343, new IntMappingTable(new int[] { 149, 344 }));
			SetState(344, new IntMappingTable(-25));
			SetState(345, new IntMappingTable(-24));
			SetState(346, new IntMappingTable(new int[] { 40, 347 }));
			SetState(347, new IntMappingTable(new int[] { 149, 345 }, new int[] { -21, 348 }));
			SetState(348, new IntMappingTable(new int[] { 41, 349, 44, 343 }));
			SetState(349, new IntMappingTable(-52));
			SetState(350, new IntMappingTable(new int[] { 149, 351 }));
			SetState(351, new IntMappingTable(-54));
			SetState(352, new IntMappingTable(-48));
			SetState(353, new IntMappingTable(new int[] { 93, 354 }));
			SetState(354, new IntMappingTable(new int[] { 149, 355 }));
			SetState(355, new IntMappingTable(new int[] { 77, 356 }));
			SetState(356, new IntMappingTable(new int[] { 149, 256 }, new int[] { -69, 357 }));
			SetState(357, new IntMappingTable(new int[] { 40, 358 }));
			SetState(358, new IntMappingTable(new int[] { 149, 345 }, new int[] { -21, 359 }));
			SetState(359, new IntMappingTable(new int[] { 41, 360, 44, 343 }));
			SetState(360, new IntMappingTable(-36));
			SetState(361, new IntMappingTable(new int[] { 149, 362 }));
			SetState(362, new IntMappingTable(new int[] { 71, 363 }));
			SetState(363, new IntMappingTable(new int[] { 66, 8 }, new int[] { -4, 364 }));
			SetState(364, new IntMappingTable(-33));
			SetState(365, new IntMappingTable(-38));
			SetState(366, new IntMappingTable(-9));
			SetState(367, new IntMappingTable(new int[] { 68, 368, 69, 382 }));
			SetState(368, new IntMappingTable(new int[] { 149, 256 }, new int[] { -69, 369 }));
			// After 91 68 and a table, 92 leads to column definitions (rule 40) and 107 to a list
			// of bare 149 names (rule 41).
			SetState(369, new IntMappingTable(new int[] { 92, 370, 107, 376 }));
			SetState(370, new IntMappingTable(new int[] { 149, 317, 83, 350, 44, -58, 64, -58, 59, -58, 81, -53, 79, -53 }, new int[] { -24, 371, -31, 375, -27, 374, -36, 316, -57, 337 }));
			SetState(371, new IntMappingTable(new int[] { 44, 372, 64, -40, 59, -40 }));
			SetState(372, new IntMappingTable(new int[] { 149, 317, 83, 350, 44, -58, 64, -58, 59, -58, 81, -53, 79, -53 }, new int[] { -31, 373, -27, 374, -36, 316, -57, 337 }));
			SetState(373, new IntMappingTable(-43));
			SetState(374, new IntMappingTable(-44));
			SetState(375, new IntMappingTable(-42));
			SetState(376, new IntMappingTable(new int[] { 149, 380 }, new int[] { -25, 377, -32, 381 }));
			SetState(377, new IntMappingTable(new int[] { 44, 378, 64, -41, 59, -41 }));
			SetState(378, new IntMappingTable(new int[] { 149, 380 }, new int[] { -32, 379 }));
			SetState(379, new IntMappingTable(-46));
			SetState(380, new IntMappingTable(-47));
			SetState(381, new IntMappingTable(-45));
			SetState(382, new IntMappingTable(new int[] { 149, 383 }));
			SetState(383, new IntMappingTable(new int[] { 71, 384 }));
			SetState(384, new IntMappingTable(new int[] { 66, 8 }, new int[] { -4, 385 }));
			SetState(385, new IntMappingTable(-34));
			SetState(386, new IntMappingTable(-10));
			SetState(387, new IntMappingTable(new int[] { 68, 388, 69, 390 }));
			SetState(388, new IntMappingTable(new int[] { 149, 256 }, new int[] { -69, 389 }));
			SetState(389, new IntMappingTable(-32));
			SetState(390, new IntMappingTable(new int[] { 149, 391 }));
			SetState(391, new IntMappingTable(-35));
			SetState(392, new IntMappingTable(-11));
			SetState(393, new IntMappingTable(-12));
			SetState(394, new IntMappingTable(-13));
			SetState(395, new IntMappingTable(-14));
			SetState(396, new IntMappingTable(-15));
			SetState(397, new IntMappingTable(new int[] { 95, 398 }));
			SetState(398, new IntMappingTable(new int[] { 149, 256 }, new int[] { -69, 399 }));
			SetState(399, new IntMappingTable(new int[] { 40, 400 }));
			SetState(400, new IntMappingTable(new int[] { 149, 345 }, new int[] { -21, 401 }));
			SetState(401, new IntMappingTable(new int[] { 41, 402, 44, 343 }));
			SetState(402, new IntMappingTable(new int[] { 96, 403 }));
			SetState(403, new IntMappingTable(new int[] { 40, 404 }));
			SetState(404, new IntMappingTable(Join(LiteralShifts), new int[] { -22, 405, -70, 409 }));
			SetState(405, new IntMappingTable(new int[] { 41, 406, 44, 407 }));
			SetState(406, new IntMappingTable(-21));
			SetState(407, new IntMappingTable(Join(LiteralShifts), new int[] { -70, 408 }));
			SetState(408, new IntMappingTable(-23));
			SetState(409, new IntMappingTable(-22));
			SetState(410, new IntMappingTable(-16));
			SetState(411, new IntMappingTable(new int[] { 149, 256 }, new int[] { -69, 412 }));
			SetState(412, new IntMappingTable(new int[] { 99, 413 }));
			SetState(413, new IntMappingTable(new int[] { 149, 292 }, new int[] { -23, 414, -28, 295 }));
			// After the update assignments, 44 adds another one through 290, 78 starts the
			// condition, and 64 or 59 reduce the empty rule 100.
			SetState(414, new IntMappingTable(new int[] { 44, 290, 78, 278, 64, -100, 59, -100 }, new int[] { -43, 415 }));
			SetState(415, new IntMappingTable(-26));
			SetState(416, new IntMappingTable(-17));
			// Token 70 is optional after 100; the two paths end in rule 30 or rule 31, which share
			// one case.
			SetState(417, new IntMappingTable(new int[] { 70, 418, 149, 256 }, new int[] { -69, 421 }));
			SetState(418, new IntMappingTable(new int[] { 149, 256 }, new int[] { -69, 419 }));
			SetState(419, new IntMappingTable(new int[] { 78, 278, 64, -100, 59, -100 }, new int[] { -43, 420 }));
			SetState(420, new IntMappingTable(-30));
			SetState(421, new IntMappingTable(new int[] { 78, 278, 64, -100, 59, -100 }, new int[] { -43, 422 }));
			SetState(422, new IntMappingTable(-31));
			SetState(423, new IntMappingTable(-18));
			// After 137 comes either a predicate list (-65) or a single literal (rule 121).
			// Predicates have no left operand and are built by rules 168 to 181.
			SetState(424, new IntMappingTable(Join(PredicateShifts, LiteralShifts), new int[] { -65, 425, -70, 468, -67, 430 }));
			SetState(425, new IntMappingTable(new int[] { 140, 426, 139, 428, 64, -120, 59, -120 }));
			SetState(426, new IntMappingTable(Join(PredicateShifts), new int[] { -65, 427, -67, 430 }));
			SetState(427, new IntMappingTable(-150));
			SetState(428, new IntMappingTable(Join(PredicateShifts), new int[] { -65, 429, -67, 430 }));
			// Predicates group like conditions: in -65 139 -65, token 140 shifts, so rule 150
			// binds tighter than rule 151.
			SetState(429, new IntMappingTable(new int[] { 140, 426, 139, -151, 64, -151, 59, -151, 41, -151 }));
			SetState(430, new IntMappingTable(-149));
			SetState(431, new IntMappingTable(OperandShifts(), OperandGotos(432)));
			SetState(432, new IntMappingTable(Join(OperatorShifts, Reduce(-168, 140, 139, 64, 59, 41))));
			SetState(433, new IntMappingTable(OperandShifts(), OperandGotos(434)));
			SetState(434, new IntMappingTable(Join(OperatorShifts, Reduce(-169, 140, 139, 64, 59, 41))));
			SetState(435, new IntMappingTable(OperandShifts(), OperandGotos(436)));
			SetState(436, new IntMappingTable(Join(OperatorShifts, Reduce(-170, 140, 139, 64, 59, 41))));
			SetState(437, new IntMappingTable(OperandShifts(), OperandGotos(438)));
			SetState(438, new IntMappingTable(Join(OperatorShifts, Reduce(-171, 140, 139, 64, 59, 41))));
			SetState(439, new IntMappingTable(OperandShifts(), OperandGotos(440)));
			SetState(440, new IntMappingTable(Join(OperatorShifts, Reduce(-172, 140, 139, 64, 59, 41))));
			SetState(441, new IntMappingTable(OperandShifts(), OperandGotos(442)));
			SetState(442, new IntMappingTable(Join(OperatorShifts, Reduce(-173, 140, 139, 64, 59, 41))));
			SetState(443, new IntMappingTable(Join(LiteralShifts), new int[] { -70, 444 }));
			SetState(444, new IntMappingTable(-174));
			SetState(445, new IntMappingTable(new int[] { 141, 446, 145, 448 }));
			SetState(446, new IntMappingTable(Join(LiteralShifts), new int[] { -70, 447 }));
			SetState(447, new IntMappingTable(-175));
			SetState(448, new IntMappingTable(new int[] { 40, 449 }));
			SetState(449, new IntMappingTable(OperandShifts(66, 8), Join(new int[] { -37, 450, -4, 452 }, OperandGotos(201))));
			SetState(450, new IntMappingTable(new int[] { 41, 451, 44, 197 }));
			SetState(451, new IntMappingTable(-179));
			SetState(452, new IntMappingTable(new int[] { 41, 453 }));
			SetState(453, new IntMappingTable(-181));
			SetState(454, new IntMappingTable(new int[] { 156, 455, 84, 456 }));
			SetState(455, new IntMappingTable(-176));
			SetState(456, new IntMappingTable(new int[] { 156, 457 }));
			SetState(457, new IntMappingTable(-177));
			SetState(458, new IntMappingTable(new int[] { 40, 459 }));
			SetState(459, new IntMappingTable(OperandShifts(66, 8), Join(new int[] { -37, 460, -4, 462 }, OperandGotos(201))));
			SetState(460, new IntMappingTable(new int[] { 41, 461, 44, 197 }));
			SetState(461, new IntMappingTable(-178));
			SetState(462, new IntMappingTable(new int[] { 41, 463 }));
			SetState(463, new IntMappingTable(-180));
			SetState(464, new IntMappingTable(Join(PredicateShifts), new int[] { -65, 465, -67, 430 }));
			SetState(465, new IntMappingTable(new int[] { 41, 466, 140, 426, 139, 428 }));
			SetState(466, new IntMappingTable(-152));
			SetState(467, new IntMappingTable(-153));
			SetState(468, new IntMappingTable(-121));
			SetState(469, new IntMappingTable(-19));
			// After 138 comes a list of full conditions (-42), collected by rules 147 and 148,
			// separated by 44 and ended by 64 or 59.
			SetState(470, new IntMappingTable(ConditionShifts(), Join(new int[] { -42, 471 }, ConditionGotos(474))));
			SetState(471, new IntMappingTable(new int[] { 44, 472, 64, -122, 59, -122 }));
			SetState(472, new IntMappingTable(ConditionShifts(), ConditionGotos(473)));
			SetState(473, new IntMappingTable(new int[] { 140, 170, 139, 172, 44, -148, 64, -148, 59, -148 }));
			SetState(474, new IntMappingTable(new int[] { 140, 170, 139, 172, 44, -147, 64, -147, 59, -147 }));
			SetState(475, new IntMappingTable(-4));

			// Each entry gives the rule's left-hand nonterminal and its body, in which negative
			// numbers are nonterminals and positive ones are tokens. Rules[0] is left null. A
			// body's length fixes the StackValue depths used in OnReduce. For example, rule 36 has
			// nine symbols, so its -58 flag is read at depth 8.
			Rules = new IndexedIntArray[233];
			// State 2 reduces this rule, the top nonterminal -1 followed by 64. Rules 1 and 2 have
			// no case in OnReduce.
			Rules[1] = new IndexedIntArray(-72, new int[] { -1, 64 });
			Rules[2] = new IndexedIntArray(-1, new int[0]);
			Rules[3] = new IndexedIntArray(-1, new int[] { -2, 64 });
			Rules[4] = new IndexedIntArray(-2, new int[] { -3 });
			Rules[5] = new IndexedIntArray(-2, new int[] { -2, 59, -3 });
			Rules[6] = new IndexedIntArray(-3, new int[] { -4 });
			Rules[7] = new IndexedIntArray(-3, new int[] { -5 });
			Rules[8] = new IndexedIntArray(-3, new int[] { -6 });
			Rules[9] = new IndexedIntArray(-3, new int[] { -7 });
			Rules[10] = new IndexedIntArray(-3, new int[] { -15 });
			Rules[11] = new IndexedIntArray(-3, new int[] { -8 });
			Rules[12] = new IndexedIntArray(-3, new int[] { -9 });
			Rules[13] = new IndexedIntArray(-3, new int[] { -10 });
			Rules[14] = new IndexedIntArray(-3, new int[] { -11 });
			Rules[15] = new IndexedIntArray(-3, new int[] { -12 });
			Rules[16] = new IndexedIntArray(-3, new int[] { -13 });
			Rules[17] = new IndexedIntArray(-3, new int[] { -14 });
			Rules[18] = new IndexedIntArray(-3, new int[] { -16 });
			Rules[19] = new IndexedIntArray(-3, new int[] { -17 });
			Rules[20] = new IndexedIntArray(-5, new int[] { 65, 148 });
			Rules[21] = new IndexedIntArray(-12, new int[] { 94, 95, -69, 40, -21, 41, 96, 40, -22, 41 });
			Rules[22] = new IndexedIntArray(-22, new int[] { -70 });
			Rules[23] = new IndexedIntArray(-22, new int[] { -22, 44, -70 });
			Rules[24] = new IndexedIntArray(-21, new int[] { 149 });
			Rules[25] = new IndexedIntArray(-21, new int[] { -21, 44, 149 });
			Rules[26] = new IndexedIntArray(-13, new int[] { 98, -69, 99, -23, -43 });
			Rules[27] = new IndexedIntArray(-23, new int[] { -28 });
			Rules[28] = new IndexedIntArray(-23, new int[] { -23, 44, -28 });
			Rules[29] = new IndexedIntArray(-28, new int[] { 149, 61, -68 });
			Rules[30] = new IndexedIntArray(-14, new int[] { 100, 70, -69, -43 });
			Rules[31] = new IndexedIntArray(-14, new int[] { 100, -69, -43 });
			Rules[32] = new IndexedIntArray(-15, new int[] { 107, 68, -69 });
			Rules[33] = new IndexedIntArray(-9, new int[] { 67, 69, 149, 71, -4 });
			Rules[34] = new IndexedIntArray(-10, new int[] { 91, 69, 149, 71, -4 });
			Rules[35] = new IndexedIntArray(-11, new int[] { 107, 69, 149 });
			Rules[36] = new IndexedIntArray(-8, new int[] { 67, -58, 93, 149, 77, -69, 40, -21, 41 });
			Rules[37] = new IndexedIntArray(-58, new int[0]);
			Rules[38] = new IndexedIntArray(-58, new int[] { 79 });
			Rules[39] = new IndexedIntArray(-6, new int[] { 67, 68, -69, 40, -20, 41 });
			Rules[40] = new IndexedIntArray(-7, new int[] { 91, 68, -69, 92, -24 });
			Rules[41] = new IndexedIntArray(-7, new int[] { 91, 68, -69, 107, -25 });
			Rules[42] = new IndexedIntArray(-24, new int[] { -31 });
			Rules[43] = new IndexedIntArray(-24, new int[] { -24, 44, -31 });
			Rules[44] = new IndexedIntArray(-31, new int[] { -27 });
			Rules[45] = new IndexedIntArray(-25, new int[] { -32 });
			Rules[46] = new IndexedIntArray(-25, new int[] { -25, 44, -32 });
			Rules[47] = new IndexedIntArray(-32, new int[] { 149 });
			Rules[48] = new IndexedIntArray(-20, new int[] { -27 });
			Rules[49] = new IndexedIntArray(-20, new int[] { -20, 44, -27 });
			Rules[50] = new IndexedIntArray(-27, new int[] { -36 });
			Rules[51] = new IndexedIntArray(-27, new int[] { -57, 81, 82, 40, -21, 41 });
			Rules[52] = new IndexedIntArray(-27, new int[] { -57, 79, 40, -21, 41 });
			Rules[53] = new IndexedIntArray(-57, new int[0]);
			Rules[54] = new IndexedIntArray(-57, new int[] { 83, 149 });
			Rules[55] = new IndexedIntArray(-59, new int[0]);
			Rules[56] = new IndexedIntArray(-59, new int[] { 80, -70 });
			Rules[57] = new IndexedIntArray(-36, new int[] { 149, -26, -55, -59 });
			Rules[58] = new IndexedIntArray(-36, new int[0]);
			Rules[59] = new IndexedIntArray(-56, new int[] { 156 });
			Rules[60] = new IndexedIntArray(-56, new int[] { 84, 156 });
			Rules[61] = new IndexedIntArray(-56, new int[] { 79 });
			Rules[62] = new IndexedIntArray(-56, new int[] { 81, 82 });
			Rules[63] = new IndexedIntArray(-55, new int[0]);
			Rules[64] = new IndexedIntArray(-55, new int[] { -56 });
			Rules[65] = new IndexedIntArray(-55, new int[] { -55, -56 });
			Rules[66] = new IndexedIntArray(-26, new int[] { 85 });
			Rules[67] = new IndexedIntArray(-26, new int[] { 86 });
			Rules[68] = new IndexedIntArray(-26, new int[] { 87 });
			Rules[69] = new IndexedIntArray(-26, new int[] { 88 });
			Rules[70] = new IndexedIntArray(-26, new int[] { 89 });
			Rules[71] = new IndexedIntArray(-26, new int[] { 90 });
			// Case 72 reads these ten symbols at depths counted from the right: -60 at 9, -61 at
			// 8, -18 at 7, -19 at 5, -43 at 4, -29 at 3, -44 at 2 and -30 at 1. The token 70 at
			// depth 6 carries no value that case 72 uses.
			Rules[72] = new IndexedIntArray(-4, new int[] { 66, -60, -61, -18, 70, -19, -43, -29, -44, -30 });
			Rules[73] = new IndexedIntArray(-18, new int[] { -33 });
			Rules[74] = new IndexedIntArray(-18, new int[] { -18, 44, -33 });
			Rules[75] = new IndexedIntArray(-33, new int[] { -68 });
			Rules[76] = new IndexedIntArray(-33, new int[] { -68, 71, 149 });
			Rules[77] = new IndexedIntArray(-33, new int[] { -68, 99, 40, -23, 41 });
			Rules[78] = new IndexedIntArray(-33, new int[] { -68, 71, 149, 99, 40, -23, 41 });
			Rules[79] = new IndexedIntArray(-33, new int[] { 42 });
			Rules[80] = new IndexedIntArray(-19, new int[] { -34 });
			Rules[81] = new IndexedIntArray(-19, new int[] { -19, 44, -34 });
			Rules[82] = new IndexedIntArray(-35, new int[] { -69 });
			Rules[83] = new IndexedIntArray(-35, new int[] { -69, 71, 149 });
			Rules[84] = new IndexedIntArray(-35, new int[] { 40, -4, 41 });
			Rules[85] = new IndexedIntArray(-35, new int[] { 40, -4, 41, 71, 149 });
			Rules[86] = new IndexedIntArray(-35, new int[] { 40, -4, 41, 149 });
			Rules[87] = new IndexedIntArray(-34, new int[] { -35 });
			Rules[88] = new IndexedIntArray(-34, new int[] { -34, -62, -35, 77, -64 });
			Rules[89] = new IndexedIntArray(-34, new int[] { 40, -34, 41 });
			Rules[90] = new IndexedIntArray(-62, new int[] { 72 });
			Rules[91] = new IndexedIntArray(-62, new int[] { 73, 72 });
			Rules[92] = new IndexedIntArray(-62, new int[] { 74, 72 });
			Rules[93] = new IndexedIntArray(-62, new int[] { 74, 76, 72 });
			Rules[94] = new IndexedIntArray(-62, new int[] { 75, 72 });
			Rules[95] = new IndexedIntArray(-62, new int[] { 75, 76, 72 });
			Rules[96] = new IndexedIntArray(-60, new int[0]);
			Rules[97] = new IndexedIntArray(-60, new int[] { 114 });
			Rules[98] = new IndexedIntArray(-61, new int[0]);
			Rules[99] = new IndexedIntArray(-61, new int[] { 115 });
			Rules[100] = new IndexedIntArray(-43, new int[0]);
			Rules[101] = new IndexedIntArray(-43, new int[] { 78, -64 });
			Rules[102] = new IndexedIntArray(-44, new int[0]);
			Rules[103] = new IndexedIntArray(-44, new int[] { 104, -64 });
			Rules[104] = new IndexedIntArray(-29, new int[0]);
			Rules[105] = new IndexedIntArray(-29, new int[] { 102, 103, -39 });
			Rules[106] = new IndexedIntArray(-29, new int[] { 102, 103, 42 });
			Rules[107] = new IndexedIntArray(-39, new int[] { -68 });
			Rules[108] = new IndexedIntArray(-73, new int[0]);
			Rules[109] = new IndexedIntArray(-39, new int[] { -39, 44, -68, -73 });
			Rules[110] = new IndexedIntArray(-38, new int[] { -68 });
			Rules[111] = new IndexedIntArray(-74, new int[0]);
			Rules[112] = new IndexedIntArray(-38, new int[] { -38, 44, -68, -74 });
			Rules[113] = new IndexedIntArray(-30, new int[0]);
			Rules[114] = new IndexedIntArray(-30, new int[] { 101, 103, -40 });
			Rules[115] = new IndexedIntArray(-40, new int[] { -41 });
			Rules[116] = new IndexedIntArray(-40, new int[] { -40, 44, -41 });
			Rules[117] = new IndexedIntArray(-41, new int[] { -68 });
			Rules[118] = new IndexedIntArray(-41, new int[] { -68, 105 });
			Rules[119] = new IndexedIntArray(-41, new int[] { -68, 106 });
			Rules[120] = new IndexedIntArray(-16, new int[] { 137, -65 });
			Rules[121] = new IndexedIntArray(-16, new int[] { 137, -70 });
			Rules[122] = new IndexedIntArray(-17, new int[] { 138, -42 });
			Rules[123] = new IndexedIntArray(-68, new int[] { -71 });
			Rules[124] = new IndexedIntArray(-68, new int[] { 151 });
			Rules[125] = new IndexedIntArray(-68, new int[] { -70 });
			Rules[126] = new IndexedIntArray(-68, new int[] { -63 });
			Rules[127] = new IndexedIntArray(-68, new int[] { -54 });
			Rules[128] = new IndexedIntArray(-68, new int[] { -45 });
			Rules[129] = new IndexedIntArray(-68, new int[] { -68, 43, -68 });
			Rules[130] = new IndexedIntArray(-68, new int[] { -68, 45, -68 });
			Rules[131] = new IndexedIntArray(-68, new int[] { -68, 42, -68 });
			Rules[132] = new IndexedIntArray(-68, new int[] { -68, 47, -68 });
			Rules[133] = new IndexedIntArray(-68, new int[] { -68, 37, -68 });
			Rules[134] = new IndexedIntArray(-64, new int[] { -66 });
			Rules[135] = new IndexedIntArray(-64, new int[] { -64, 140, -64 });
			Rules[136] = new IndexedIntArray(-64, new int[] { -64, 139, -64 });
			Rules[137] = new IndexedIntArray(-64, new int[] { 84, -64 });
			Rules[138] = new IndexedIntArray(-64, new int[] { 40, -64, 41 });
			Rules[139] = new IndexedIntArray(-64, new int[] { 151 });
			Rules[140] = new IndexedIntArray(-64, new int[] { 112, 40, 41 });
			Rules[141] = new IndexedIntArray(-64, new int[] { 112, 40, -70, 41 });
			Rules[142] = new IndexedIntArray(-64, new int[] { 112, 40, 151, 41 });
			Rules[143] = new IndexedIntArray(-64, new int[] { 112, 40, -71, 44, -70, 44, -70, 41 });
			Rules[144] = new IndexedIntArray(-64, new int[] { 112, 40, -71, 41 });
			Rules[145] = new IndexedIntArray(-37, new int[] { -68 });
			Rules[146] = new IndexedIntArray(-37, new int[] { -37, 44, -68 });
			Rules[147] = new IndexedIntArray(-42, new int[] { -64 });
			Rules[148] = new IndexedIntArray(-42, new int[] { -42, 44, -64 });
			Rules[149] = new IndexedIntArray(-65, new int[] { -67 });
			Rules[150] = new IndexedIntArray(-65, new int[] { -65, 140, -65 });
			Rules[151] = new IndexedIntArray(-65, new int[] { -65, 139, -65 });
			Rules[152] = new IndexedIntArray(-65, new int[] { 40, -65, 41 });
			Rules[153] = new IndexedIntArray(-65, new int[] { 151 });
			Rules[154] = new IndexedIntArray(-66, new int[] { -68, 61, -68 });
			Rules[155] = new IndexedIntArray(-66, new int[] { -68, 142, -68 });
			Rules[156] = new IndexedIntArray(-66, new int[] { -68, 60, -68 });
			Rules[157] = new IndexedIntArray(-66, new int[] { -68, 62, -68 });
			Rules[158] = new IndexedIntArray(-66, new int[] { -68, 144, -68 });
			Rules[159] = new IndexedIntArray(-66, new int[] { -68, 143, -68 });
			Rules[160] = new IndexedIntArray(-66, new int[] { -68, 141, -70 });
			Rules[161] = new IndexedIntArray(-66, new int[] { -68, 84, 141, -70 });
			Rules[162] = new IndexedIntArray(-66, new int[] { -68, 146, 156 });
			Rules[163] = new IndexedIntArray(-66, new int[] { -68, 146, 84, 156 });
			Rules[164] = new IndexedIntArray(-66, new int[] { -68, 145, 40, -37, 41 });
			Rules[165] = new IndexedIntArray(-66, new int[] { -68, 84, 145, 40, -37, 41 });
			Rules[166] = new IndexedIntArray(-66, new int[] { -68, 145, 40, -4, 41 });
			Rules[167] = new IndexedIntArray(-66, new int[] { -68, 84, 145, 40, -4, 41 });
			Rules[168] = new IndexedIntArray(-67, new int[] { 61, -68 });
			Rules[169] = new IndexedIntArray(-67, new int[] { 142, -68 });
			Rules[170] = new IndexedIntArray(-67, new int[] { 60, -68 });
			Rules[171] = new IndexedIntArray(-67, new int[] { 62, -68 });
			Rules[172] = new IndexedIntArray(-67, new int[] { 144, -68 });
			Rules[173] = new IndexedIntArray(-67, new int[] { 143, -68 });
			Rules[174] = new IndexedIntArray(-67, new int[] { 141, -70 });
			Rules[175] = new IndexedIntArray(-67, new int[] { 84, 141, -70 });
			Rules[176] = new IndexedIntArray(-67, new int[] { 146, 156 });
			Rules[177] = new IndexedIntArray(-67, new int[] { 146, 84, 156 });
			Rules[178] = new IndexedIntArray(-67, new int[] { 145, 40, -37, 41 });
			Rules[179] = new IndexedIntArray(-67, new int[] { 84, 145, 40, -37, 41 });
			Rules[180] = new IndexedIntArray(-67, new int[] { 145, 40, -4, 41 });
			Rules[181] = new IndexedIntArray(-67, new int[] { 84, 145, 40, -4, 41 });
			// There are three case forms. Rule 182 has a leading operand and expression branches
			// (-50 of -46). Rule 183 has condition branches (-51 of -47). Rule 184 uses 121 and a
			// flat list of operand pairs (-52 of -49) plus an optional trailing operand (-53).
			// Rules 182 and 183 share -48, the optional 119 operand.
			Rules[182] = new IndexedIntArray(-45, new int[] { 117, -68, -50, -48, 122 });
			Rules[183] = new IndexedIntArray(-45, new int[] { 117, -51, -48, 122 });
			Rules[184] = new IndexedIntArray(-45, new int[] { 121, 40, -68, 44, -52, -53, 41 });
			Rules[185] = new IndexedIntArray(-46, new int[] { 118, -68, 120, -68 });
			Rules[186] = new IndexedIntArray(-50, new int[] { -46 });
			Rules[187] = new IndexedIntArray(-50, new int[] { -50, -46 });
			Rules[188] = new IndexedIntArray(-47, new int[] { 118, -64, 120, -68 });
			Rules[189] = new IndexedIntArray(-51, new int[] { -47 });
			Rules[190] = new IndexedIntArray(-51, new int[] { -51, -47 });
			Rules[191] = new IndexedIntArray(-48, new int[0]);
			Rules[192] = new IndexedIntArray(-48, new int[] { 119, -68 });
			Rules[193] = new IndexedIntArray(-49, new int[] { -68, 44, -68 });
			Rules[194] = new IndexedIntArray(-52, new int[] { -49 });
			Rules[195] = new IndexedIntArray(-52, new int[] { -52, 44, -49 });
			Rules[196] = new IndexedIntArray(-53, new int[0]);
			Rules[197] = new IndexedIntArray(-53, new int[] { 44, -68 });
			Rules[198] = new IndexedIntArray(-63, new int[] { 97, 40, -68, 41 });
			Rules[199] = new IndexedIntArray(-63, new int[] { 97, 40, 42, 41 });
			Rules[200] = new IndexedIntArray(-63, new int[] { 124, 40, -68, 41 });
			Rules[201] = new IndexedIntArray(-63, new int[] { 125, 40, -68, 41 });
			Rules[202] = new IndexedIntArray(-63, new int[] { 126, 40, -68, 41 });
			Rules[203] = new IndexedIntArray(-63, new int[] { 127, 40, -68, 41 });
			Rules[204] = new IndexedIntArray(-54, new int[] { 116, 40, 41 });
			Rules[205] = new IndexedIntArray(-54, new int[] { 123, 40, -68, 41 });
			Rules[206] = new IndexedIntArray(-54, new int[] { 128, 40, -68, 41 });
			Rules[207] = new IndexedIntArray(-54, new int[] { 129, 40, -68, 41 });
			Rules[208] = new IndexedIntArray(-54, new int[] { 130, 40, -68, 44, -68, 44, -68, 41 });
			Rules[209] = new IndexedIntArray(-54, new int[] { 130, 40, -68, 44, -68, 41 });
			Rules[210] = new IndexedIntArray(-54, new int[] { 131, 40, -68, 41 });
			Rules[211] = new IndexedIntArray(-54, new int[] { 132, 40, -68, 41 });
			Rules[212] = new IndexedIntArray(-54, new int[] { 133, 40, -68, 41 });
			Rules[213] = new IndexedIntArray(-54, new int[] { 108, 40, 41 });
			Rules[214] = new IndexedIntArray(-54, new int[] { 109, 40, 41 });
			Rules[215] = new IndexedIntArray(-54, new int[] { 93, 40, -71, 41 });
			Rules[216] = new IndexedIntArray(-54, new int[] { 110, 40, 41 });
			Rules[217] = new IndexedIntArray(-54, new int[] { 111, 40, 41 });
			Rules[218] = new IndexedIntArray(-54, new int[] { 136, 40, -68, 44, -68, 41 });
			Rules[219] = new IndexedIntArray(-71, new int[] { 149 });
			Rules[220] = new IndexedIntArray(-71, new int[] { -69, 46, 149 });
			Rules[221] = new IndexedIntArray(-69, new int[] { 149 });
			Rules[222] = new IndexedIntArray(-70, new int[] { 148 });
			Rules[223] = new IndexedIntArray(-70, new int[] { 150 });
			Rules[224] = new IndexedIntArray(-70, new int[] { 155 });
			Rules[225] = new IndexedIntArray(-70, new int[] { 152 });
			Rules[226] = new IndexedIntArray(-70, new int[] { 153 });
			Rules[227] = new IndexedIntArray(-70, new int[] { 45, 152 });
			Rules[228] = new IndexedIntArray(-70, new int[] { 45, 153 });
			Rules[229] = new IndexedIntArray(-70, new int[] { 154 });
			Rules[230] = new IndexedIntArray(-70, new int[] { 156 });
			Rules[231] = new IndexedIntArray(-70, new int[] { 134 });
			Rules[232] = new IndexedIntArray(-70, new int[] { 135 });

			// There are 75 entries, for indices 0 to 74, and -74 is the most negative symbol used
			// in Rules. The strings come from StringTable.
			SymbolNames = new string[]
			{
				StringTable.GetText7(), StringTable.GetText541(), StringTable.GetText542(), StringTable.GetText543(), StringTable.GetText544(),
				StringTable.GetText545(), StringTable.GetText546(), StringTable.GetText547(), StringTable.GetText548(), StringTable.GetText549(),
				StringTable.GetText550(), StringTable.GetText551(), StringTable.GetText552(), StringTable.GetText553(), StringTable.GetText554(),
				StringTable.GetText555(), StringTable.GetText556(), StringTable.GetText557(), StringTable.GetText558(), StringTable.GetText559(),
				StringTable.GetText560(), StringTable.GetText561(), StringTable.GetText562(), StringTable.GetText563(), StringTable.GetText564(),
				StringTable.GetText565(), StringTable.GetText566(), StringTable.GetText567(), StringTable.GetText568(), StringTable.GetText569(),
				StringTable.GetText570(), StringTable.GetText571(), StringTable.GetText572(), StringTable.GetText573(), StringTable.GetText574(),
				StringTable.GetText575(), StringTable.GetText576(), StringTable.GetText577(), StringTable.GetText578(), StringTable.GetText579(),
				StringTable.GetText580(), StringTable.GetText581(), StringTable.GetText582(), StringTable.GetText583(), StringTable.GetText584(),
				StringTable.GetText585(), StringTable.GetText586(), StringTable.GetText587(), StringTable.GetText588(), StringTable.GetText589(),
				StringTable.GetText590(), StringTable.GetText591(), StringTable.GetText592(), StringTable.GetText593(), StringTable.GetText594(),
				StringTable.GetText595(), StringTable.GetText596(), StringTable.GetText597(), StringTable.GetText598(), StringTable.GetText599(),
				StringTable.GetText600(), StringTable.GetText601(), StringTable.GetText602(), StringTable.GetText603(), StringTable.GetText604(),
				StringTable.GetText605(), StringTable.GetText606(), StringTable.GetText607(), StringTable.GetText608(), StringTable.GetText609(),
				StringTable.GetText610(), StringTable.GetText611(), StringTable.GetText612(), StringTable.GetText613(), StringTable.GetText614()
			};
		}

		/// <summary>
		/// Gets the number of the rule being reduced, reads its symbols through StackValue and
		/// leaves the result in CurrentValue. The member written matters, because the rule that
		/// later consumes the nonterminal reads that same member. For example, -43 is written to
		/// Condition by rule 100 and read as Condition in case 72, while -29 travels in Node. List
		/// rules create a collection for the first element and append later elements to the same
		/// instance.
		/// </summary>
		protected override void OnReduce(int rule)
		{
			switch (rule)
			{
				// Depth 1 is token 64, so the statement list is at depth 2. This is the only place
				// _sqlRootNode is assigned.
				case 3:
					CurrentValue.Node = StackValue(2).Node;
					_sqlRootNode = (StatementBlock)CurrentValue.Node;
					return;
				case 4:
				{
					// The first statement creates the block; case 5 appends each later statement
					// to this same instance.
					StatementBlock block = new StatementBlock();
					block.Append(StackValue(1).Node);
					CurrentValue.Node = block;
					return;
				}
				// Depth 2 is the separator 59, so the block is at depth 3 and the new statement at
				// depth 1.
				case 5:
					((StatementBlock)StackValue(3).Node).Append(StackValue(1).Node);
					CurrentValue.Node = StackValue(3).Node;
					return;
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
					// Rules 6 to 19 only relabel one statement kind as -3, so the node is passed
					// on unchanged.
					CurrentValue.Node = StackValue(1).Node;
					return;
				case 20:
					CurrentValue.Node = new TextStatement(StackValue(1).Text);
					return;
				case 21:
					// Ten-symbol rule: the table is at depth 8, the column name list at 6 and the
					// value list at 2; the tokens in between carry no value used here.
					CurrentValue.Node = new Expressions.InsertStatement((TableIdentifier)StackValue(8).Node, (Expressions.ColumnNameList)StackValue(6).Node, (ExpressionList)StackValue(2).Node);
					return;
				case 22:
				{
					ExpressionList values = new ExpressionList();
					// -22 is built only from -70, and every literal rule (222 to 232) stores a
					// ConstantValue in Expression, which this cast relies on.
					values.Add((ConstantValue)StackValue(1).Expression);
					CurrentValue.Node = values;
					return;
				}
				case 23:
					((ExpressionList)StackValue(3).Node).Add((ConstantValue)StackValue(1).Expression);
					CurrentValue.Node = StackValue(3).Node;
					return;
				case 24:
				{
					Expressions.ColumnNameList names = new Expressions.ColumnNameList();
					// Each 149's Text is handed to UnescapeHex on the list, and case 25 does the
					// same for every later name and passes the same list on.
					names.UnescapeHex(StackValue(1).Text);
					CurrentValue.Node = names;
					return;
				}
				case 25:
					((Expressions.ColumnNameList)StackValue(3).Node).UnescapeHex(StackValue(1).Text);
					CurrentValue.Node = StackValue(3).Node;
					return;
				case 26:
					// Five-symbol rule: the table is at depth 4, the assignment list at 2, and the
					// optional -43 condition at 1, read from Condition.
					CurrentValue.Node = new Expressions.UpdateStatement((TableIdentifier)StackValue(4).Node, (Expressions.ColumnAssignmentList)StackValue(2).Node, StackValue(1).Condition);
					return;
				case 27:
				{
					Expressions.ColumnAssignmentList assignments = new Expressions.ColumnAssignmentList();
					assignments.Add((Expressions.ColumnAssignment)StackValue(1).Node);
					CurrentValue.Node = assignments;
					return;
				}
				case 28:
					((Expressions.ColumnAssignmentList)StackValue(3).Node).Add((Expressions.ColumnAssignment)StackValue(1).Node);
					CurrentValue.Node = StackValue(3).Node;
					return;
				case 29:
					// Rule 29 is 149 61 -68: the column name Text is at depth 3 and its value
					// expression at depth 1.
					CurrentValue.Node = new Expressions.ColumnAssignment(StackValue(3).Text, StackValue(1).Expression);
					return;
				case 30:
				case 31:
					// Rule 30 has the extra token 70 near the front, yet both rules still put the
					// table at depth 2 and the condition at depth 1, so they share one branch.
					CurrentValue.Node = new Expressions.DeleteStatement((TableIdentifier)StackValue(2).Node, StackValue(1).Condition);
					return;
				case 32:
					CurrentValue.Node = new FromClause((TableIdentifier)StackValue(1).Node);
					return;
				case 33:
					CurrentValue.Node = new CreateViewStatement(StackValue(3).Text, (SelectStatement)StackValue(1).Node);
					return;
				case 34:
					CurrentValue.Node = new CreateViewVariant(StackValue(3).Text, (SelectStatement)StackValue(1).Node);
					return;
				case 35:
					CurrentValue.Node = new ViewReference(StackValue(1).Text);
					return;
				case 36:
					// Nine symbols: the -58 flag at depth 8, the 149 name at 6, the table at 4 and
					// the column name list at 2. The flag is true only when rule 38 (token 79) was
					// used.
					CurrentValue.Node = new SqlMergeNode(StackValue(6).Text, (TableIdentifier)StackValue(4).Node, StackValue(8).Flag, (Expressions.ColumnNameList)StackValue(2).Node);
					return;
				case 37:
					CurrentValue.Flag = false;
					return;
				case 38:
					CurrentValue.Flag = true;
					return;
				case 39:
					CurrentValue.Node = new SqlCreateNode((TableIdentifier)StackValue(4).Node, (ColumnList)StackValue(2).Node);
					return;
				case 40:
					// Rule 40 (token 92 and column definitions) gives BoolOption.Standard, and
					// rule 41 (token 107 and bare names) gives BoolOption.Legacy. Both lists are
					// SqlListExpression of DialectNode, built by cases 42 to 47.
					CurrentValue.Node = new ISpecifiedNode((TableIdentifier)StackValue(3).Node, BoolOption.Standard, (Expressions.SqlListExpression)StackValue(1).Node);
					return;
				case 41:
					CurrentValue.Node = new ISpecifiedNode((TableIdentifier)StackValue(3).Node, BoolOption.Legacy, (Expressions.SqlListExpression)StackValue(1).Node);
					return;
				case 42:
				case 45:
				{
					Expressions.SqlListExpression list = new Expressions.SqlListExpression();
					list.Add((DialectNode)StackValue(1).Node);
					CurrentValue.Node = list;
					return;
				}
				case 43:
				case 46:
				{
					Expressions.SqlListExpression list = (Expressions.SqlListExpression)StackValue(3).Node;
					list.Add((DialectNode)StackValue(1).Node);
					CurrentValue.Node = list;
					return;
				}
				case 44:
					CurrentValue.Node = new DialectNode(StackValue(1).Node);
					return;
				case 47:
					CurrentValue.Node = new DialectNode(new Expressions.ColumnExpression(StackValue(1).Text));
					return;
				case 48:
				{
					ColumnList columns = new ColumnList();
					columns.Append(StackValue(1).Node);
					CurrentValue.Node = columns;
					return;
				}
				case 49:
				{
					ColumnList columns = (ColumnList)StackValue(3).Node;
					columns.Append(StackValue(1).Node);
					CurrentValue.Node = columns;
					return;
				}
				case 50:
					CurrentValue.Node = StackValue(1).Node;
					return;
				case 51:
					// Depth 6 is -57: the 83 name from rule 54, or null from rule 53. Rule 52 is
					// one symbol shorter, so its -57 sits at depth 5. Rules 51 (81 82) and 52 (79)
					// give Flag2 and Flag4, the same flags rules 62 and 61 give these tokens on a
					// single column.
					CurrentValue.Node = new SetOperation(StackValue(6).Text, (Expressions.ColumnNameList)StackValue(2).Node, Expressions.ColumnFlags.Flag2);
					return;
				case 52:
					CurrentValue.Node = new SetOperation(StackValue(5).Text, (Expressions.ColumnNameList)StackValue(2).Node, Expressions.ColumnFlags.Flag4);
					return;
				case 53:
					CurrentValue.Text = null;
					return;
				case 54:
					CurrentValue.Text = StackValue(1).Text;
					return;
				case 55:
					CurrentValue.Node = null;
					return;
				case 56:
					CurrentValue.Node = StackValue(1).Expression;
					return;
				case 57:
					// Rule 57 is 149 -26 -55 -59. The name is at depth 4, the data type node from
					// rules 66 to 71 at 3, and the combined flags at 2. The -59 node at 1 is set
					// by rule 56 to the literal after 80, or by rule 55 to null.
					CurrentValue.Node = new cx(StackValue(4).Text, (Expressions.DataTypeExpression)StackValue(3).Node, StackValue(2).Flags, (ConstantValue)StackValue(1).Node);
					return;
				case 59:
					CurrentValue.Flags = Expressions.ColumnFlags.Flag1;
					return;
				case 60:
					CurrentValue.Flags = Expressions.ColumnFlags.NoFlags;
					return;
				case 61:
					CurrentValue.Flags = Expressions.ColumnFlags.Flag4;
					return;
				case 62:
					CurrentValue.Flags = Expressions.ColumnFlags.Flag2;
					return;
				case 63:
					CurrentValue.Flags = Expressions.ColumnFlags.NoFlags;
					return;
				case 64:
					CurrentValue.Flags = StackValue(1).Flags;
					return;
				case 65:
					// Flags accumulate left to right by bitwise OR, so 156 then 79 gives Flag1 |
					// Flag4. Rule 60 (84 156) and the empty rule 63 both give NoFlags.
					CurrentValue.Flags = StackValue(2).Flags | StackValue(1).Flags;
					return;
				case 66:
					CurrentValue.Node = new Expressions.DataTypeExpression(Expressions.ColumnDataType.StringType);
					return;
				case 67:
					CurrentValue.Node = new Expressions.DataTypeExpression(Expressions.ColumnDataType.ShortStringType);
					return;
				case 68:
					CurrentValue.Node = new Expressions.DataTypeExpression(Expressions.ColumnDataType.TextType);
					return;
				case 69:
					CurrentValue.Node = new Expressions.DataTypeExpression(Expressions.ColumnDataType.NumberType);
					return;
				case 70:
					CurrentValue.Node = new Expressions.DataTypeExpression(Expressions.ColumnDataType.DateType);
					return;
				case 71:
					CurrentValue.Node = new Expressions.DataTypeExpression(Expressions.ColumnDataType.UniqueIdType);
					return;
				case 72:
				{
					// The constructor takes the -30 node (depth 1) before the -44 condition (depth
					// 2), the reverse of their order in the rule. Depths 9 and 8 hold the optional
					// flags of rules 96 to 99.
					SelectStatement select = new SelectStatement((SelectColumnCollection)StackValue(7).Node, (JoinTableCollection)StackValue(5).Node, StackValue(4).Condition, (ExpressionList)StackValue(3).Node, (OrderByList)StackValue(1).Node, StackValue(2).Condition);
					CurrentValue.Node = select;
					select.Distinct = StackValue(9).Flag;
					select.Transpose = StackValue(8).Flag;
					return;
				}
				case 73:
				{
					SelectColumnCollection columns = new SelectColumnCollection();
					columns.Add((SelectColumn)StackValue(1).Node);
					CurrentValue.Node = columns;
					return;
				}
				case 74:
				{
					SelectColumnCollection columns = (SelectColumnCollection)StackValue(3).Node;
					columns.Add((SelectColumn)StackValue(1).Node);
					CurrentValue.Node = columns;
					return;
				}
				case 75:
					CurrentValue.Node = new SelectColumn(StackValue(1).Expression);
					return;
				case 76:
					CurrentValue.Node = new SelectColumn(StackValue(3).Expression, StackValue(1).Text);
					return;
				case 77:
					CurrentValue.Node = new SelectColumn(StackValue(5).Expression, (string)null, (Expressions.ColumnAssignmentList)StackValue(2).Node);
					return;
				case 78:
					CurrentValue.Node = new SelectColumn(StackValue(7).Expression, StackValue(5).Text, (Expressions.ColumnAssignmentList)StackValue(2).Node);
					return;
				case 79:
					// Token 42 alone as a select column becomes a ColumnRef whose name is taken
					// from StringTable.
					CurrentValue.Node = new SelectColumn((SqlDataSource)new ColumnRef(StringTable.GetText615()));
					return;
				case 80:
				{
					JoinTableCollection tables = new JoinTableCollection();
					tables.Add((JoinTable)StackValue(1).Node);
					CurrentValue.Node = tables;
					return;
				}
				case 81:
				{
					JoinTableCollection tables = (JoinTableCollection)StackValue(3).Node;
					tables.Add((JoinTable)StackValue(1).Node);
					CurrentValue.Node = tables;
					return;
				}
				case 82:
					// Rules 82 and 83 wrap a table name, and rules 84 to 86 wrap a -4 statement.
					// When a name Text follows it is at depth 1, whether 71 precedes it (85) or
					// not (86), so the statement sits at depth 4 or 3.
					CurrentValue.Node = new DerivedTable((SqlNode)(TableIdentifier)StackValue(1).Node);
					return;
				case 83:
					CurrentValue.Node = new DerivedTable((SqlNode)(TableIdentifier)StackValue(3).Node, StackValue(1).Text);
					return;
				case 84:
					CurrentValue.Node = new DerivedTable((SqlNode)(SelectStatement)StackValue(2).Node);
					return;
				case 85:
					CurrentValue.Node = new DerivedTable((SqlNode)(SelectStatement)StackValue(4).Node, StackValue(1).Text);
					return;
				case 86:
					CurrentValue.Node = new DerivedTable((SqlNode)(SelectStatement)StackValue(3).Node, StackValue(1).Text);
					return;
				case 87:
					CurrentValue.Node = new JoinTable((DerivedTable)StackValue(1).Node);
					return;
				case 88:
					// Rule 88 is -34 -62 -35 77 -64: the left join tree is at depth 5, the kind at
					// 4, the new table at 3 and the condition at 1. Because the rule extends -34
					// on its left, a 72 b 77 c1 72 d 77 c2 nests as ((a with b) with d).
					CurrentValue.Node = new JoinTable((JoinTable)StackValue(5).Node, StackValue(4).JoinKind, (DerivedTable)StackValue(3).Node, StackValue(1).Condition);
					return;
				case 89:
					CurrentValue.Node = StackValue(2).Node;
					return;
				case 90:
				case 91:
					// Token 72 alone or after 73 gives Inner; tokens 74 and 75 give LeftOuter and
					// RightOuter, with or without 76 between.
					CurrentValue.JoinKind = XmlValueKind.Inner;
					return;
				case 92:
				case 93:
					CurrentValue.JoinKind = XmlValueKind.LeftOuter;
					return;
				case 94:
				case 95:
					CurrentValue.JoinKind = XmlValueKind.RightOuter;
					return;
				case 96:
				case 98:
					// The empty rules 96 and 98 leave the select flags false; rules 97 (114) and
					// 99 (115) set them.
					CurrentValue.Flag = false;
					return;
				case 97:
				case 99:
					CurrentValue.Flag = true;
					return;
				case 100:
				case 102:
					// An absent -43 or -44 clause is carried as a null Condition.
					CurrentValue.Condition = null;
					return;
				case 104:
					CurrentValue.Node = null;
					return;
				case 105:
					CurrentValue.Node = StackValue(1).Node;
					return;
				case 106:
					// Token 42 in the group position yields an empty ExpressionList, unlike the
					// null that rule 104 leaves when the clause is absent.
					CurrentValue.Node = new ExpressionList(new SqlDataSource[0]);
					return;
				case 107:
				{
					ExpressionList groups = new ExpressionList(new SqlDataSource[0]);
					groups.Add(StackValue(1).Expression);
					CurrentValue.Node = groups;
					return;
				}
				case 109:
				{
					// Rule 109 ends with the empty -73, so the list is at depth 4 and the new
					// expression at depth 2.
					ExpressionList groups = (ExpressionList)StackValue(4).Node;
					groups.Add(StackValue(2).Expression);
					CurrentValue.Node = groups;
					return;
				}
				case 110:
				{
					OperandList expressions = new OperandList();
					expressions.Add(StackValue(1).Expression);
					CurrentValue.Node = expressions;
					return;
				}
				case 112:
				{
					// Same layout as case 109, with the empty -74 at depth 1.
					OperandList expressions = (OperandList)StackValue(4).Node;
					expressions.Add(StackValue(2).Expression);
					CurrentValue.Node = expressions;
					return;
				}
				case 113:
					CurrentValue.Node = null;
					return;
				case 114:
					CurrentValue.Node = StackValue(1).Node;
					return;
				case 115:
				{
					OrderByList order = new OrderByList();
					order.Add((OrderByItem)StackValue(1).Node);
					CurrentValue.Node = order;
					return;
				}
				case 116:
				{
					OrderByList order = (OrderByList)StackValue(3).Node;
					order.Add((OrderByItem)StackValue(1).Node);
					CurrentValue.Node = order;
					return;
				}
				case 117:
					CurrentValue.Node = new OrderByItem(StackValue(1).Expression);
					return;
				case 118:
					// Token 105 gives ModeFirst and 106 gives ModeSecond; rule 117 passes no mode.
					CurrentValue.Node = new OrderByItem(StackValue(2).Expression, QueryMode.ModeFirst);
					return;
				case 119:
					CurrentValue.Node = new OrderByItem(StackValue(2).Expression, QueryMode.ModeSecond);
					return;
				case 120:
					// Rule 120 wraps a predicate list and rule 121 a single literal;
					// UnaryKeywordExpression is built from either a Condition or an Expression.
					CurrentValue.Node = new Expressions.UnaryKeywordExpression(StackValue(1).Condition);
					return;
				case 121:
					CurrentValue.Node = new Expressions.UnaryKeywordExpression(StackValue(1).Expression);
					return;
				case 122:
					CurrentValue.Node = new Expressions.ConditionClause((Expressions.ConditionList)StackValue(1).Node);
					return;
				case 123:
				case 125:
				case 126:
				case 127:
				case 128:
					CurrentValue.Expression = StackValue(1).Expression;
					return;
				case 124:
					// Token 151 used as an operand keeps its Text in a SqlNamedExpression.
					CurrentValue.Expression = new SqlNamedExpression(StackValue(1).Text);
					return;
				case 129:
					// The left operand is at depth 3 and the right at depth 1. Grouping is decided
					// by states 25 to 33, so a 45 b 45 c arrives here twice, first with a and b.
					CurrentValue.Expression = new Expressions.BinaryExpression2(Expressions.ExportFormat.Add, StackValue(3).Expression, StackValue(1).Expression);
					return;
				case 130:
					CurrentValue.Expression = new Expressions.BinaryExpression2(Expressions.ExportFormat.Subtract, StackValue(3).Expression, StackValue(1).Expression);
					return;
				case 131:
					CurrentValue.Expression = new Expressions.BinaryExpression2(Expressions.ExportFormat.Multiply, StackValue(3).Expression, StackValue(1).Expression);
					return;
				case 132:
					CurrentValue.Expression = new Expressions.BinaryExpression2(Expressions.ExportFormat.Divide, StackValue(3).Expression, StackValue(1).Expression);
					return;
				case 133:
					CurrentValue.Expression = new Expressions.BinaryExpression2(Expressions.ExportFormat.Modulo, StackValue(3).Expression, StackValue(1).Expression);
					return;
				case 134:
				case 149:
					CurrentValue.Condition = StackValue(1).Condition;
					return;
				case 135:
				case 150:
					// Rules 135 and 136 (conditions) share branches with 150 and 151 (predicates);
					// their precedence is decided in the state tables, not here.
					CurrentValue.Condition = new Expressions.BinaryCondition(Expressions.SortOrder.And, StackValue(3).Condition, StackValue(1).Condition);
					return;
				case 136:
				case 151:
					CurrentValue.Condition = new Expressions.BinaryCondition(Expressions.SortOrder.Or, StackValue(3).Condition, StackValue(1).Condition);
					return;
				case 137:
					// Only one operand. The table reduces rule 137 before any following 140 or
					// 139, so 84 a 140 b becomes (84 a) 140 b.
					CurrentValue.Condition = new Expressions.BinaryCondition(Expressions.SortOrder.Not, StackValue(1).Condition);
					return;
				case 138:
				case 152:
					CurrentValue.Condition = StackValue(2).Condition;
					return;
				case 139:
				case 153:
					// Token 151 standing as a whole condition or predicate becomes a SqlIdentifier
					// made from its Text.
					CurrentValue.Condition = new SqlIdentifier(StackValue(1).Text);
					return;
				case 140:
					// The 112 forms pick LineStyle from their shape. No argument gives Empty, one
					// literal or 151 gives Value, and a column alone gives Column. A column with
					// two literals gives Range, with the column at depth 6 and the literals at 4
					// and 2. Rules 143 and 144 take their column from -71, which rules 219 and 220
					// fill with a ColumnRef.
					CurrentValue.Condition = new SqlDateExpression(LineStyle.Empty);
					return;
				case 141:
					CurrentValue.Condition = new SqlDateExpression(LineStyle.Value, (ColumnRef)null, StackValue(2).Expression, (SqlDataSource)null);
					return;
				case 142:
					CurrentValue.Condition = new SqlDateExpression(LineStyle.Value, (ColumnRef)null, (SqlDataSource)new SqlNamedExpression(StackValue(2).Text), (SqlDataSource)null);
					return;
				case 143:
					CurrentValue.Condition = new SqlDateExpression(LineStyle.Range, (ColumnRef)StackValue(6).Expression, StackValue(4).Expression, StackValue(2).Expression);
					return;
				case 144:
					CurrentValue.Condition = new SqlDateExpression(LineStyle.Column, (ColumnRef)StackValue(2).Expression, (SqlDataSource)null, (SqlDataSource)null);
					return;
				case 145:
				{
					OperandList expressions = new OperandList();
					expressions.Add(StackValue(1).Expression);
					CurrentValue.Node = expressions;
					return;
				}
				case 146:
				{
					OperandList expressions = (OperandList)StackValue(3).Node;
					expressions.Add(StackValue(1).Expression);
					CurrentValue.Node = expressions;
					return;
				}
				case 147:
				{
					Expressions.ConditionList conditions = new Expressions.ConditionList();
					conditions.Add(StackValue(1).Condition);
					CurrentValue.Node = conditions;
					return;
				}
				case 148:
				{
					Expressions.ConditionList conditions = (Expressions.ConditionList)StackValue(3).Node;
					conditions.Add(StackValue(1).Condition);
					CurrentValue.Node = conditions;
					return;
				}
				case 154:
					// For rules 154 to 160 the left operand is at depth 3 and the right at 1.
					// Rules 161 and 163 are one token longer, so their left operand is at depth 4.
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.Equal, StackValue(3).Expression, (SqlNode)StackValue(1).Expression);
					return;
				case 155:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.NotEqual, StackValue(3).Expression, (SqlNode)StackValue(1).Expression);
					return;
				case 156:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.Less, StackValue(3).Expression, (SqlNode)StackValue(1).Expression);
					return;
				case 157:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.Greater, StackValue(3).Expression, (SqlNode)StackValue(1).Expression);
					return;
				case 158:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.LessOrEqual, StackValue(3).Expression, (SqlNode)StackValue(1).Expression);
					return;
				case 159:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.GreaterOrEqual, StackValue(3).Expression, (SqlNode)StackValue(1).Expression);
					return;
				case 160:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.Like, StackValue(3).Expression, (SqlNode)StackValue(1).Expression);
					return;
				case 161:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.NotLike, StackValue(4).Expression, (SqlNode)StackValue(1).Expression);
					return;
				case 162:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.IsNull, StackValue(3).Expression);
					return;
				case 163:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.IsNotNull, StackValue(4).Expression);
					return;
				// Depth 2 holds either an OperandList from -37 (rules 164 and 165) or a
				// SelectStatement from -4 (rules 166 and 167).
				case 164:
				case 166:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.In, StackValue(5).Expression, StackValue(2).Node);
					return;
				case 165:
				case 167:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.NotIn, StackValue(6).Expression, StackValue(2).Node);
					return;
				case 168:
					// Rules 168 to 181 mirror 154 to 167 without a left operand, so null is passed
					// where the left side would go.
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.Equal, (SqlDataSource)null, (SqlNode)StackValue(1).Expression);
					return;
				case 169:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.NotEqual, (SqlDataSource)null, (SqlNode)StackValue(1).Expression);
					return;
				case 170:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.Less, (SqlDataSource)null, (SqlNode)StackValue(1).Expression);
					return;
				case 171:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.Greater, (SqlDataSource)null, (SqlNode)StackValue(1).Expression);
					return;
				case 172:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.LessOrEqual, (SqlDataSource)null, (SqlNode)StackValue(1).Expression);
					return;
				case 173:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.GreaterOrEqual, (SqlDataSource)null, (SqlNode)StackValue(1).Expression);
					return;
				case 174:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.Like, (SqlDataSource)null, (SqlNode)StackValue(1).Expression);
					return;
				case 175:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.NotLike, (SqlDataSource)null, (SqlNode)StackValue(1).Expression);
					return;
				case 176:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.IsNull, (SqlDataSource)null);
					return;
				case 177:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.IsNotNull, (SqlDataSource)null);
					return;
				case 178:
				case 180:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.In, (SqlDataSource)null, StackValue(2).Node);
					return;
				case 179:
				case 181:
					CurrentValue.Condition = new Expressions.BinaryExpression(Expressions.FilterOperator.NotIn, (SqlDataSource)null, StackValue(2).Node);
					return;
				case 182:
					// Rule 182 is 117 -68 -50 -48 122: the leading operand is at depth 4, the
					// branch group at 3, and the optional 119 operand at 2, which is null from
					// rule 191.
					CurrentValue.Expression = new Expressions.CaseExpression(StackValue(4).Expression, (Expressions.PredicateGroup)StackValue(3).Node, StackValue(2).Expression);
					return;
				case 183:
					CurrentValue.Expression = new Expressions.CaseExpression(null, (Expressions.PredicateGroup)StackValue(3).Node, StackValue(2).Expression);
					return;
				case 184:
					// Rule 184 has seven symbols, so the first argument is at depth 5, the pair
					// group at 3 and the trailing operand at 2. For example, 121 40 x 44 1 44 a 44
					// 2 44 b 44 c 41 gives pairs (1, a) and (2, b) with trailing c. With an even
					// number of operands after x, rule 196 leaves it null.
					CurrentValue.Expression = new Expressions.CaseExpression(StackValue(5).Expression, (Expressions.PredicateGroup)StackValue(3).Node, StackValue(2).Expression);
					return;
				case 185:
				case 193:
					// Both rules build a WhenThenClause from two expressions. Rule 185 has tokens
					// 118 and 120 around its first operand, so the operands are at depths 3 and 1.
					// Rule 193 has 44 between the pair.
					CurrentValue.Expression = new Expressions.WhenThenClause(StackValue(3).Expression, StackValue(1).Expression);
					return;
				case 186:
				case 189:
				case 194:
				{
					// Starts a PredicateGroup from the first clause of -50, -51 or -52.
					Expressions.PredicateGroup group = new Expressions.PredicateGroup();
					group.Add((Expressions.WhenThenClause)StackValue(1).Expression);
					CurrentValue.Node = group;
					return;
				}
				case 187:
				case 190:
				{
					// These lists have no separator between clauses, so the group is at depth 2.
					// Case 195 has 44 between clauses and reads depth 3.
					Expressions.PredicateGroup group = (Expressions.PredicateGroup)StackValue(2).Node;
					group.Add((Expressions.WhenThenClause)StackValue(1).Expression);
					CurrentValue.Node = group;
					return;
				}
				case 188:
					// In the rule 183 form each branch's test is a Condition, passed to the other
					// WhenThenClause constructor.
					CurrentValue.Expression = new Expressions.WhenThenClause(StackValue(3).Condition, StackValue(1).Expression);
					return;
				case 191:
				case 196:
					CurrentValue.Expression = null;
					return;
				case 192:
				case 197:
					CurrentValue.Expression = StackValue(1).Expression;
					return;
				case 195:
				{
					Expressions.PredicateGroup group = (Expressions.PredicateGroup)StackValue(3).Node;
					group.Add((Expressions.WhenThenClause)StackValue(1).Expression);
					CurrentValue.Node = group;
					return;
				}
				case 198:
					// Token 97 with an operand wraps that expression, and rule 199 (42) passes
					// null. Rules 200 to 203 do the same for 124 to 127.
					CurrentValue.Expression = new Expressions.SqlFunctionCall(Expressions.ReportAlignment.Count, StackValue(2).Expression);
					return;
				case 199:
					CurrentValue.Expression = new Expressions.SqlFunctionCall(Expressions.ReportAlignment.Count, null);
					return;
				case 200:
					CurrentValue.Expression = new Expressions.SqlFunctionCall(Expressions.ReportAlignment.Sum, StackValue(2).Expression);
					return;
				case 201:
					CurrentValue.Expression = new Expressions.SqlFunctionCall(Expressions.ReportAlignment.Average, StackValue(2).Expression);
					return;
				case 202:
					CurrentValue.Expression = new Expressions.SqlFunctionCall(Expressions.ReportAlignment.Min, StackValue(2).Expression);
					return;
				case 203:
					CurrentValue.Expression = new Expressions.SqlFunctionCall(Expressions.ReportAlignment.Max, StackValue(2).Expression);
					return;
				case 204:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.Now);
					return;
				case 205:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.Upper, StackValue(2).Expression);
					return;
				case 206:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.Lower, StackValue(2).Expression);
					return;
				case 207:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.Trim, StackValue(2).Expression);
					return;
				case 208:
					// The three-argument form reads depths 6, 4 and 2. The two-argument rule 209
					// finds its arguments at 4 and 2 and passes null as the third.
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.Substring, StackValue(6).Expression, StackValue(4).Expression, StackValue(2).Expression);
					return;
				case 209:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.Substring, StackValue(4).Expression, StackValue(2).Expression, (SqlDataSource)null);
					return;
				case 210:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.Length, StackValue(2).Expression);
					return;
				case 211:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.LeftTrim, StackValue(2).Expression);
					return;
				case 212:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.RightTrim, StackValue(2).Expression);
					return;
				case 213:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.CurrentDate);
					return;
				case 214:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.CurrentTime);
					return;
				case 215:
					// The argument is always a column reference, since state 119 accepts only 149
					// there.
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.ColumnIndex, StackValue(2).Expression);
					return;
				case 216:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.CurrentUser);
					return;
				case 217:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.NewId);
					return;
				case 218:
					CurrentValue.Expression = new Expressions.DateFunctionNode(Expressions.ExpressionKind.Concat, StackValue(4).Expression, StackValue(2).Expression);
					return;
				case 219:
					// A plain 149 gives an unqualified ColumnRef. Rule 220 (-69 46 149) adds the
					// TableIdentifier from rule 221 at depth 3.
					CurrentValue.Expression = new ColumnRef(StackValue(1).Text);
					return;
				case 220:
					CurrentValue.Expression = new ColumnRef((TableIdentifier)StackValue(3).Node, StackValue(1).Text);
					return;
				case 221:
					// Table names travel in Node, unlike operands, which use Expression; cases 21,
					// 26, 82 and 220 read them from Node.
					CurrentValue.Node = new TableIdentifier(StackValue(1).Text);
					return;
				// Each literal token keeps its own conversion. 150 is stored from Text as
				// UniqueIdType, 155 from IntegerValue, 152 from NumberValue, and 153 from
				// NumberValue typed IntegerType.
				case 222:
					CurrentValue.Expression = new ConstantValue(StackValue(1).Text);
					return;
				case 223:
					CurrentValue.Expression = new ConstantValue((object)StackValue(1).Text, Expressions.ColumnDataType.UniqueIdType);
					return;
				case 224:
					CurrentValue.Expression = new ConstantValue(StackValue(1).IntegerValue);
					return;
				case 225:
					CurrentValue.Expression = new ConstantValue(StackValue(1).NumberValue);
					return;
				case 226:
					CurrentValue.Expression = new ConstantValue((object)StackValue(1).NumberValue, Expressions.ColumnDataType.IntegerType);
					return;
				case 227:
				case 228:
					// A leading 45 negates the NumberValue of either 152 or 153. Both give the
					// one-argument ConstantValue, without rule 226's IntegerType.
					CurrentValue.Expression = new ConstantValue(-StackValue(1).NumberValue);
					return;
				case 229:
					CurrentValue.Expression = new ConstantValue(StackValue(1).DateValue);
					return;
				case 230:
					// Token 156 as a literal gives a ConstantValue holding a null string.
					CurrentValue.Expression = new ConstantValue((string)null);
					return;
				case 231:
					CurrentValue.Expression = new ConstantValue(true);
					return;
				case 232:
					CurrentValue.Expression = new ConstantValue(false);
					return;
				default:
					// Rules with no case, such as 1, 2, 58, 101, 103, 108 and 111, return here
					// without assigning anything to CurrentValue.
					return;
			}
		}

		/// <summary>
		/// Names a token for display: the SqlToken member name when the enum defines one, otherwise
		/// the character with that code, passed through EscapeChar.
		/// </summary>
		protected override string TokenName(int token)
		{
			// An enum value with no defined member formats as its digits, so equal strings mean
			// SqlToken has no name for this value. If 44 had no member, both sides would be "44"
			// and the character branch would run.
			if (((SqlToken)token).ToString() != token.ToString())
			{
				return ((SqlToken)token).ToString();
			}
			return EscapeChar((char)token);
		}
	}
}
