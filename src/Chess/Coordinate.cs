/*
 * Converts chess squares between algebraic text such as "e2", column/row pairs (0 to 7) and board
 * indexes 0 to 63, and reads origin and destination squares out of the training opponent's moves.
 * Move parsing always goes through the move's text: its first two characters give the origin and
 * the next two the destination.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Chess
{
    public class Coordinate
    {
        public int x = -1;
        public int y = -1;

        /// <summary>
        /// Reads the first two characters as column and rank. A character outside "abcdefgh" or
        /// "12345678" leaves -1, and the value is not range-checked.
        /// </summary>
        public Coordinate(string xy)
        {
            x = "abcdefgh".IndexOf(xy.Substring(0, 1));
            y = "12345678".IndexOf(xy.Substring(1, 1));
        }

        public Coordinate(int x, int y)
        {
            if (x < 0 || x > 7 || y < 0 || y > 7)
            {
                throw new Exception();
            }
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Row-major layout: index 12 gives x = 12 % 8 = 4 and y = 12 / 8 = 1, which is e2.
        /// </summary>
        public Coordinate(int index)
        {
            if (0 > index || 63 < index)
            {
                throw new Exception();
            }

            x = index % 8;
            y = index / 8;
        }

        public int index
        {
            // Inverse of the index constructor: e2 is 4 + 1 * 8 = 12.
            get { return x + y * 8; }
        }

        public string rank
        {
            get
            {
                return string.Empty + (y + 1);
            }
        }

        public string column
        {
            get
            {
                return "abcdefgh"[x].ToString();
            }
        }

        /// <summary>
        /// Keeps moves whose text starts with the square's text (for example "e2" matches "e2e4")
        /// and returns their destinations.
        /// </summary>
        public static Coordinate[] Tos(List<TrainingBot.Move> moves, Coordinate co)
        {
            List<Coordinate> list = new List<Coordinate>();
            string s = co.ToString();
            foreach (TrainingBot.Move item in moves)
            {
                if (item.ToString().StartsWith(s))
                {
                    list.Add(FromTo(item)[1]);
                }
            }
            return list.ToArray();
        }

        public static Coordinate[] Froms(List<TrainingBot.Move> moves)
        {
            return _FromTos(moves, 0);
        }
        /// <summary>
        /// Returns one square per move, in move order, with duplicates kept. Index 0 selects the
        /// origin and 1 the destination.
        /// </summary>
        private static Coordinate[] _FromTos(List<TrainingBot.Move> moves, int index)
        {
            Coordinate[] result = new Coordinate[moves.Count];
            for (int i = 0; i < moves.Count; i++)
            {
                result[i] = FromTo(moves[i])[index];
            }
            return result;
        }

        public static Coordinate[] FromTo(TrainingBot.Move move)
        {
            return FromTo(move.ToString());
        }

        /// <summary>
        /// A fifth character, such as a promotion piece, is ignored. An unknown character becomes
        /// -1, which makes the int constructor throw.
        /// </summary>
        public static Coordinate[] FromTo(string move)
        {
            Coordinate[] array = new Coordinate[2];
            if (move.Length != 4 && move.Length != 5)
            {
                throw new Exception();
            }
            for (int i = 0; i < 2; i++)
            {
                int x = "abcdefgh".IndexOf(move[i * 2]);
                int y = "12345678".IndexOf(move[i * 2 + 1]);
                array[i] = new Coordinate(x, y);
            }
            return array;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Coordinate coordinate = obj as Coordinate;
            if (coordinate == null)
            {
                return false;
            }
            return x == coordinate.x && y == coordinate.y;
        }

        public bool Equals(Coordinate p)
        {
            if (p == null)
            {
                return false;
            }
            return x == p.x && y == p.y;
        }

        public override int GetHashCode()
        {
            // Equal coordinates always hash alike, but different squares can also collide: (1,2)
            // and (2,1) both give 3.
            return x ^ y;
        }

        public override string ToString()
        {
            return column + rank;
        }
    }
}
