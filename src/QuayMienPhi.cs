/*
 * Produces one spin of a 3×5 slot grid and records which paylines won. Spin draws each column with
 * TryRandom and flattens the grid into result. CheckLine then passes each payline to
 * checkGiongNhau, which fills LineID, CountWin and typeWin, and CashWin turns those lists into a
 * payout. Spin counters then force wins by overwriting a payline, and a final CheckLine makes the
 * lists describe the grid that results. Start must run before Spin.
 */
using System.Collections.Generic;
using UnityEngine;
using GameControllers;
using TELRINIA.Utility;

public class QuayMienPhi : MonoBehaviour
{
    /// <summary>
    /// Holds one symbol list per column, and a symbol's number of entries sets how often it is
    /// drawn. Each list holds 0 and 1 once, so either can appear at most once in a column.
    /// </summary>
    public List<List<int>> ELEMENT_LIST;

    private int[] lineChoose;
    public List<int> CountWin;
    public List<int> typeWin;
    public List<int> LineID;
    public int[] result;
    private int[,] arr;

    private bool demJackpot = false;
    private bool checkdaovang = false;
    private bool checkBigWin = false;
    private int demSoLuotQuay = 0;
    private int demSoLuotDaovang = 0;
    private int demSoLuotJP = 0;

    private void Start()
    {
        this.ELEMENT_LIST = new List<List<int>>()
        {
             new List<int>(){0, 1, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 4, 5, 5, 5, 5, 5, 5, 6, 6, 6},
             new List<int>(){0, 1, 2, 2, 2, 2, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 5, 5, 6, 6, 6},
             new List<int>(){0, 1, 2, 2, 3, 3, 3, 4, 4, 4, 4, 4, 5, 5, 5, 5, 5, 5, 6, 6, 6, 6, 6},
           new List<int>(){0,1,2,2,2,2,3,3,4,4,4,4,5,5,5,5,5,5,6,6,6}, 
            new List<int>(){0,1,2,2,3,3,3,3,4,4,4,4,4,5,5,5,5,5,6,6,6},
        };
        result = new int[15];
        lineChoose = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 };
        LineID = new List<int>();
        CountWin = new List<int>();
        typeWin = new List<int>();
        arr = new int[3, 5];
    }


    public void Spin(int[] line)
    {
        result = new int[15];
        arr = new int[3, 5];
        LineID.Clear();
        CountWin.Clear();
        typeWin.Clear();

        arr = this.TryRandom();
        // Flattening is row by row: row i, column j goes to result[i * 5 + j], so row 2, column 3
        // is index 13. Paylines index into this layout.
        int index = 0;
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                this.result[index] = arr[i, j];
                index++;
            }
        }
        demSoLuotQuay++;
        demSoLuotDaovang++;
        demSoLuotJP++;
        CheckLine(line);
        // CashWin may set demJackpot or checkdaovang from the random grid, and either flag blocks
        // the matching forced win below. The lists are then cleared so the final CheckLine starts
        // empty.
        CashWin(10000);
        LineID.Clear();
        CountWin.Clear();
        typeWin.Clear();

        // This block fires on every 16th spin since its counter was last reset. Random.Range over
        // ints excludes the upper bound, so any LineMaker row can be chosen.
        if (demSoLuotJP > 15 && !demJackpot)
        {
            SetLineBigWin(UnityEngine.Random.Range(0, Constant.LineMaker.Length), 0);
            Debug.Log("winnnnnnnnnnnnnnnnnnnnnnnnn");
            demJackpot = false;
            demSoLuotJP = 0;
        }

        if (demSoLuotDaovang > 8 && !checkdaovang)
        {
            SetLineBigWin(UnityEngine.Random.Range(0, Constant.LineMaker.Length), 1);
            Debug.Log("winnnnnnnnnnnnnnnnnnnnnnnnn");
            checkdaovang = false;
            demSoLuotDaovang = 0;
        }
        // On every seventh spin, a line gets symbol 2, 3 or 4, since 5 is excluded. This runs
        // last, so it overwrites any cells it shares with a line forced above.
        if (demSoLuotQuay > 6)
        {
            SetLineBigWin(UnityEngine.Random.Range(0, Constant.LineMaker.Length), UnityEngine.Random.Range(2, 5));
            Debug.Log("winnnnnnnnnnnnnnnnnnnnnnnnn");
            demSoLuotQuay = 0;
        }

        CheckLine(line);

    }
    /// <summary>
    /// Each column draws three symbols without replacement from a copy of its list, so ELEMENT_LIST
    /// is never changed.
    /// </summary>
    public int[,] TryRandom()
    {
        int[,] result = new int[3, 5];

        for (int j = 0; j < 5; j++)
        {
            List<int> listTemp = new List<int>();
            for (int zz = 0; zz < ELEMENT_LIST[j].Count; zz++)
            {
                listTemp.Add(ELEMENT_LIST[j][zz]);
            }
            for (int i = 0; i < 3; i++)
            {
                int z = Random.Range(0, listTemp.Count);
                result[i, j] = listTemp[z];
                listTemp.RemoveAt(z);
            }
        }
        return result;
    }

    public void CheckLine(int[] lineChoose1)
    {
        // Walks the 20 indices in the lineChoose field. For each one, the first five entries of
        // its Constant.LineMaker row pick cells of result, and the loop position i is what LineID
        // records.
        for (int i = 0; i < lineChoose.Length; i++)
        {
            int[] temp = new int[5];
            for (int j = 0; j < 5; j++)
            {
                temp[j] = result[Constant.LineMaker[lineChoose[i]][j]];
            }

            this.checkGiongNhau(i, temp);
        }

    }



    void SetLineBigWin(int index, int typeOfWin)
    {

        // Symbol 1 fills only the first four cells of the line; every other symbol fills all five.
        if (typeOfWin == 1)
        {
            for (int j = 0; j < 4; j++)
            {
                result[Constant.LineMaker[index][j]] = typeOfWin;
            }
        }
        else
        {
            for (int j = 0; j < 5; j++)
            {
                result[Constant.LineMaker[index][j]] = typeOfWin;
            }
        }


    }


    public void checkGiongNhau(int index, int[] line)
    {
        int tmp;
        int dem;
        int typeID;
        // Sorts the five symbols in place, so matches count anywhere on the line, not just from
        // the left.
        for (int i = 0; i < line.Length - 1; i++)
        {
            for (int j = i + 1; j < line.Length; j++)
            {
                if (line[j] < line[i])
                {
                    tmp = line[j];
                    line[j] = line[i];
                    line[i] = tmp;
                }
            }
        }

        // Keeps the first run that reaches 3. For example, {4,2,4,6,4} sorts to {2,4,4,4,6}, which
        // gives dem 3 and typeID 4. With five cells, at most one run can reach 3.
        typeID = line[0];
        dem = 1;
        for (int i = 1; i < 5; i++)
        {
            if (line[i] == typeID)
            {
                dem = dem + 1;
            }
            else if (dem < 3)
            {
                typeID = line[i];
                dem = 1;
            }
        }

        if (dem >= 3)
        {
            // Exactly three of symbol 5 is never recorded.
            if ((dem == 3) && (typeID == 5))
            {
                return;
            }

            LineID.Add(index);
            CountWin.Add(dem);
            typeWin.Add(typeID);
        }

    }

    /// <summary>
    /// Adds one payout per recorded line. For example, with mucCuoc 10000, four of symbol 2 adds
    /// 200000. Five of symbol 0 adds a fixed 50000000 whatever the stake, and symbol 6 adds
    /// nothing.
    /// </summary>
    public double CashWin(double mucCuoc)
    {
        double result = 0;
        for (int i = 0; i < LineID.Count; i++)
        {
            switch (typeWin[i])
            {
                case 0:
                    if (CountWin[i] == 3)
                    {
                        result = result + (mucCuoc * 5);
                    }
                    else if (CountWin[i] == 4)
                    {
                        result = result + (mucCuoc * 30);
                    }
                    else
                    {
                        result = result + 50000000;
                        if (demSoLuotJP > 0)
                        {
                            demJackpot = true;
                        }
                    }

                    break;
                case 1:
                    if (CountWin[i] == 5)
                    {
                        result = result + (mucCuoc * 8000);
                    }
                    else
                    {
                        // Three or four of symbol 1 pay nothing but set checkdaovang.
                        if (demSoLuotDaovang > 0)
                            checkdaovang = true;
                    }
                    break;
                case 2:
                    if (CountWin[i] == 3)
                    {
                        result = result + (mucCuoc * 4);
                    }
                    else if (CountWin[i] == 4)
                    {
                        result = result + (mucCuoc * 20);
                    }
                    else
                    {
                        result = result + (mucCuoc * 500);
                    }
                    break;
                case 3:
                    if (CountWin[i] == 3)
                    {
                        result = result + (mucCuoc * 3);
                    }
                    else if (CountWin[i] == 4)
                    {
                        result = result + (mucCuoc * 15);
                    }
                    else
                    {
                        result = result + (mucCuoc * 200);
                    }
                    break;
                case 4:
                    if (CountWin[i] == 3)
                    {
                        result = result + (mucCuoc * 2);
                    }
                    else if (CountWin[i] == 4)
                    {
                        result = result + (mucCuoc * 10);
                    }
                    else
                    {
                        result = result + (mucCuoc * 75);
                    }
                    break;
                case 5:
                    if (CountWin[i] == 4)
                    {
                        result = result + (mucCuoc * 6);
                    }
                    else if (CountWin[i] == 5)
                    {
                        result = result + (mucCuoc * 30);
                    }
                    break;
                default:
                    break;
            }
        }
        return result;
    }
}
